/*
 * Carries a List of ElectronicKey by reference, so later changes the sender makes to that list
 * show up here. The internal setter allows reassignment.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Parameters.HandOutIn
{
	public class SelectedKeyHandOutParameter : ParameterBase
	{
		public SelectedKeyHandOutParameter(List<ElectronicKey> electronicKeys)
		{
			ElectronicKeys = electronicKeys;
		}

		public List<ElectronicKey> ElectronicKeys { get; internal set; }
	}
}
