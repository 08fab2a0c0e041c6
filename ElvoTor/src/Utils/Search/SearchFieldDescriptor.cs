/*
 * Pairs a field name with its PropertyInfo: the name drives lookup by name on an item's
 * properties, and the PropertyInfo serves direct reads and the FieldsAfected key.
 */
using System.Reflection;

namespace ElvoTor.Utils.Search
{
    // ------------------- SearchFieldDescriptor -------------------
    public class SearchFieldDescriptor
    {
        private PropertyInfo _Prop;
        private string _FieldName = "";

        public SearchFieldDescriptor(string fieldName, PropertyInfo propertyInfo)
        {
            _FieldName = fieldName;
            _Prop = propertyInfo;

        }

        public string FieldName
        {
            get { return _FieldName; }
        }

        public PropertyInfo PropertyInfo
        {
            get { return _Prop; }
        }
    }
}
