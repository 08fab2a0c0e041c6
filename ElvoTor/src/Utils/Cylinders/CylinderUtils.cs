/*
 * Sorts cylinders into electronic, mechanical, single and double groups by switching on their
 * CylinderType, and picks report background brushes for cylinder list rows. Each check is a
 * standalone switch with no shared state, so any CylinderType value not listed in a check's cases
 * gives false there. Of the types used here, EM, ME, EE, E_ and _E count as electronic and MM, M_
 * and _M as mechanical, so these two groups do not overlap.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using System;
using System.Windows;
using System.Windows.Media;

namespace ElvoTor.Utils.Cylinders
{
    public class CylinderUtils
    {
        /// <summary>
        /// True exactly when IsElectronic(cylinder, side) is true for side A or for side B; for
        /// example EM qualifies through A and ME through B.
        /// </summary>
        public bool IsElectronic(Cylinder cylinder)
        {
            switch(cylinder.Type)
            {
                case CylinderType.EM:
                case CylinderType.ME:
                case CylinderType.EE:
                case CylinderType.E_:
                case CylinderType._E:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// EM is electronic only for side A, ME only for side B, and EE, E_ and _E for A, B and
        /// Both alike. Example: an EM cylinder asked with Both gives false, because only side A
        /// qualifies. Any side value other than these three gives false.
        /// </summary>
        public bool IsElectronic(Cylinder cylinder,LockchartAccessSide side)
        {
            switch(side)
            {
                case LockchartAccessSide.A:
                    {
                        switch(cylinder.Type)
                        {
                            case CylinderType.EM:
                            case CylinderType.EE:
                            case CylinderType.E_:
                            case CylinderType._E:
                                { 
                                    return true;
                                }
                        }
                        return false;
                    }
                case LockchartAccessSide.B:
                    {
                        switch (cylinder.Type)
                        {
                            case CylinderType.ME:
                            case CylinderType.EE:
                            case CylinderType.E_:
                            case CylinderType._E:
                                {
                                    return true;
                                }
                        }
                        return false;
                    }
                case LockchartAccessSide.Both:
                    {
                        switch (cylinder.Type)
                        {
                            case CylinderType.EE:
                            case CylinderType.E_:
                            case CylinderType._E:
                                {
                                    return true;
                                }
                        }
                        return false;
                    }
            }
            return false;
        }

        /// <summary>
        /// True for E_, _E, M_ and _M, whatever their technology; EE, EM, ME and MM are not single.
        /// </summary>
        public bool IsSingle(Cylinder cylinder)
        {
            switch (cylinder.Type)
            {
                case CylinderType.E_:
                case CylinderType._E:
                case CylinderType.M_:
                case CylinderType._M:
                    {
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// Same set as IsElectronic minus EE, which IsDoubleElectronic covers alone.
        /// </summary>
        public bool IsSingleElectronic(Cylinder cylinder)
        {
            switch (cylinder.Type)
            {
                case CylinderType.EM:
                case CylinderType.ME:
                case CylinderType.E_:
                case CylinderType._E:
                    {
                        return true;
                    }
            }
            return false;
        }
        public bool IsDoubleElectronic(Cylinder cylinder)
        {
            switch (cylinder.Type)
            {
                case CylinderType.EE:
                    {
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// EM and ME are left out, so a cylinder with any electronic part is never mechanical here.
        /// </summary>
        public bool IsMechanical(Cylinder cylinder)
        {
            switch (cylinder.Type)
            {
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Obtain the corresponding solid background color brushe for certain cylinder list item type
        /// </summary>
        /// <param name="cylinderType">The cylinder list item type (Cylinder, Cylinder group or Grouped cylinder)</param>
        /// <returns>The solid color brush, for the requested cylinder type, or null, if nothing was found</returns>
        public SolidColorBrush CylinderTypeToBackgroundColorForReport(CylinderListItemType cylinderType,bool isExcel)
        {
            // Brushes come from the running application's resources, so Application.Current must
            // be set and each key must exist, or FindResource throws. isExcel matters only for
            // plain cylinders; group and grouped rows use one brush for both outputs, and any
            // other item type returns null.
            switch (cylinderType)
            {
                case CylinderListItemType.Cylinder:
                    {
                        if(isExcel)
                        {
                            return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_mechanical");
                        }
                        else
                        {
                            return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_CylinderMechanical");
                        }
                    }
                case CylinderListItemType.CylinderGroup:
                    {
                        return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_cylinderGroup");
                    }
                case CylinderListItemType.CylinderGrouped:
                    {
                        return (SolidColorBrush)Application.Current.FindResource("appReport_userBrush_color_grouped");
                    }
            }
            return null;
        }
    }
}
