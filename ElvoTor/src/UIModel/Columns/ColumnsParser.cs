/*
 * Converts a column layout to and from a tagged byte buffer. For each field, DataToRaw writes tag
 * 1 with the 4-byte column id, then tag 2 with the 4-byte width. RawToData walks the buffer tag by
 * tag: tag 1 appends field information taken from the column service, and tag 2 sets the width of
 * the most recently appended field. Because of this, each width must follow its column id.
 */
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes;
using ElvoTor.Themes.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.IO;
using System.Windows;

namespace ElvoTor.UIModel.Columns
{
    public static class ColumnsParser
    {
        private static IColumnsService _service;

        /// <summary>
        /// The service is resolved on first use and cached; only RawToData needs it.
        /// </summary>
        private static IColumnsService service
        {
            get
            {
                if (_service == null)
                {
                    _service = ServiceLocator.Current.GetService<IColumnsService>();
                }
                return _service;
            }
        }

        public static Byte[] DataToRaw(ColumnsDataModel fields)
        {
            int numFields = fields.GetNumFields();
            MemoryStream stream = new MemoryStream();

            // Field positions are 1-based. A null position is skipped and written nowhere, and
            // each written field takes 10 bytes, so three fields give 30 bytes.
            for (int i = 1; i <= numFields; i++)
            {
                ColumnsInformation fieldInfo = fields.GetFieldInfo(i);
                if (fieldInfo != null)
                {
                    stream.WriteByte(1); // Write first tag
                    stream.Write(BitConverter.GetBytes((int)fieldInfo.Field), 0, 4);
                    stream.WriteByte(2); // Write second tag
                    stream.Write(BitConverter.GetBytes(fieldInfo.Width), 0, 4);
                }
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Fields are appended to whatever the model already holds; nothing is cleared first.
        /// </summary>
        public static void RawToData(byte[] data, ref ColumnsDataModel fields)
        {
            int numBytes = data.Length;

            int cont = 0;
            while (cont < numBytes)
            {
                byte tag = data[cont];

                switch (tag)
                {
                    case 1:
                        cont++;
                        // Reads the four bytes after the tag; a buffer cut short here makes
                        // BitConverter throw.
                        int columnIdIndex = BitConverter.ToInt32(data, cont);
                        ColumnsInformation columnInfo = service.GetFieldInformation(fields.Collection, (Columns)columnIdIndex);
                        fields.Fields.Add(columnInfo);
                        cont += 4;
                        break;
                    case 2:
                        cont++;
                        int width = BitConverter.ToInt32(data, cont);
                        // The code treats GetNumFields as the position of the last appended field,
                        // so the width goes to that field.
                        if (fields.GetFieldInfo(fields.GetNumFields()) != null)
                        {
                            fields.GetFieldInfo(fields.GetNumFields()).IsLoading = true;

                            // If is KeyList_Type and less than MinWidth discharge it, because it is not correct
                            if (fields.GetFieldInfo(fields.GetNumFields()).Field == Columns.KeyList_Type && width < ColumnsMinWidth.KeyTypeMinWidth)
                            {
                                fields.GetFieldInfo(fields.GetNumFields()).Width = ColumnsMinWidth.KeyTypeMinWidth;
                            }
                            else
                            {
                                fields.GetFieldInfo(fields.GetNumFields()).Width = width;
                            }

                            fields.GetFieldInfo(fields.GetNumFields()).IsLoading = false;
                        }
                        // The width bytes are skipped even when there is no field to receive them,
                        // so the next tag still lines up.
                        cont += 4;
                        break;
                    default:
                        // Any other tag byte aborts the load, leaving the fields read so far in
                        // place.
                        throw new Exception();
                }
            }
        }
    }
}
