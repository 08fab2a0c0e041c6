/*
 * Collection of cutting references, adding nothing beyond List<T> behavior.
 */
using System.Collections.Generic;
namespace ElvoTor.FileFormats.XML.Sections;
public class XMLAuthorisedKeyCuttings : List<XMLAuthorisedKeyCutting>
{
}
