/*
 * Produces the localized one-letter label for one half of a cylinder type indicator, with the same
 * input handling as the brush converter. That means a CylinderListItemTypeType or a CylinderType
 * cast to one, plus the parameter "FirstPosition" or "SecondPosition". Unlike the brush converter,
 * one-sided types label only their own half and leave the other empty. The letters come from the
 * language manager, which is resolved from the service locator on first use.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Cylinders
{
    public class CylinderListTypeTypeToOneLetterStringConverter : IValueConverter
    {
        /// <summary>
        /// The service locator is first queried when a conversion needs a letter, not at
        /// construction. The result is cached for later calls, so the locator must be ready by the
        /// first conversion.
        /// </summary>
        private ILanguageManager _LanguageManager;
        private ILanguageManager LanguageManager
        {
            get
            {
                if(_LanguageManager == null)
                {
                    _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _LanguageManager;
            }
        }
        public CylinderListTypeTypeToOneLetterStringConverter()
        {
           
        }

        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value != null && value.GetType() == typeof(CylinderType))
            {
                value = (CylinderListItemTypeType)value;
            }

            // Null or unrecognised input gives an empty label.
            if (value == null || value.GetType() == typeof(CylinderListItemTypeType) == false)
            {
                return "";
            }

            var cylinderType = (CylinderListItemTypeType)value;


            switch (cylinderType)
            {
                // E_ shows the electronic letter only in the first half, and any other parameter
                // text gives an empty string. A null parameter throws on ToString. Example: E_
                // with "SecondPosition" returns "".
                case CylinderListItemTypeType.E_:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return LanguageManager["String_Electronic_One_Letter"]; 
                        }
                        return ""; ;
                    }
                // _E is the mirror: its letter appears only in the second half.
                case CylinderListItemTypeType._E:
                    {
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return LanguageManager["String_Electronic_One_Letter"];
                        }
                        return "";
                    }
                // Pure types print their letter in whichever half asks, so the parameter is not
                // read.
                case CylinderListItemTypeType.EE:
                    {
                        return LanguageManager["String_Electronic_One_Letter"];

                    }
                case CylinderListItemTypeType.M_:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return LanguageManager["String_Mechanical_One_Letter"];
                        }
                        return "";
                    }
                case CylinderListItemTypeType._M:
                    {
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return LanguageManager["String_Mechanical_One_Letter"];
                        }
                        return "";
                    }
                case CylinderListItemTypeType.MM:
                    {
                        return LanguageManager["String_Mechanical_One_Letter"];
                    }
                // Without a recognised position, EM returns both letters joined, with the
                // electronic letter first.
                case CylinderListItemTypeType.EM:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return LanguageManager["String_Electronic_One_Letter"];
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return LanguageManager["String_Mechanical_One_Letter"];
                        }
                        return LanguageManager["String_Electronic_One_Letter"] + LanguageManager["String_Mechanical_One_Letter"]; //Falls back to E-M
                    }
                // ME swaps the halves, but its fallback joins the letters in the same
                // electronic-then-mechanical order as EM.
                case CylinderListItemTypeType.ME:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return LanguageManager["String_Mechanical_One_Letter"];
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return LanguageManager["String_Electronic_One_Letter"];
                        }
                        return LanguageManager["String_Electronic_One_Letter"] + LanguageManager["String_Mechanical_One_Letter"]; //Falls back to E-M
                    }
                // A group cylinder gets one letter, shown in the first half only.
                case CylinderListItemTypeType.G:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return LanguageManager["String_Group_One_Letter"];
                        }
                        //It is only one char, the others are positions for tat. 
                        return "";
                    }
                // This includes None, which has no case here and so gets an empty label.
                default:
                    {
                        return "";
                    }
            }




        }

        /// <summary>
        /// Only one-way bindings work; write-back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
