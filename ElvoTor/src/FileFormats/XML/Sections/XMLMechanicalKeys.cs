/*
 * Serializable list type holding several mechanical key records in order.
 */
using System.Collections.Generic;

namespace ElvoTor.FileFormats.XML.Sections
{
    public class XMLMechanicalKeys : List<XMLMechanicalKey>
    {
    }
}
