/*
 * Adds two raw byte arrays, OrderHistorics and DeliveryHistorics, to the 1.4 Cylinders model, read
 * after all inherited fields.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders {
	/// <summary>
	/// A class that implements Cylinders section, version 1.05
	/// </summary>
	[SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 5)]
	public class SGUFISectionCylinders_1_5 : SGUFISectionCylinders_1_4 {
		Byte[] orderHistorics;
		Byte[] deliveryHistorics;

		public SGUFISectionCylinders_1_5 () { }

		public byte[] OrderHistorics { get => orderHistorics; set => orderHistorics = value; }
		public byte[] DeliveryHistorics { get => deliveryHistorics; set => deliveryHistorics = value; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version) {
			base.Read(reader, version);

			if (!CanReadMoreFields(new SGUFIVersion(1, 5))) {
				return;
			}

			// Both arrays are read with ReadStringAsBytes, so they come back as byte arrays rather
			// than strings. The order array comes first, and both stay null when CanReadMoreFields
			// rejects 1.5.
			OrderHistorics = reader.ReadStringAsBytes();			
			DeliveryHistorics = reader.ReadStringAsBytes();
		}
	}
}
