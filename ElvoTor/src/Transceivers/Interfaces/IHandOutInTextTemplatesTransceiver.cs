/*
 * Manages hand-out and hand-in text templates, none of them scoped by idSystem, and single
 * templates are deleted by id.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IHandOutInTextTemplatesTransceiver
	{
		ObservableCollection<HandOutInTextTemplate> GetHandOutInTextTemplates();

		void UpdateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

		HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate);

		/// <summary>
		/// Counterpart of CreateHandOutInTextTemplate that returns void instead of the template.
		/// </summary>
		void CreateHandOutInTextTemplateExtended(HandOutInTextTemplate handOutInTextTemplate);

		void DeleteHandOutInTextTemplate(int id);

		void DeleteHandOutInTextTemplates();
	}
}
