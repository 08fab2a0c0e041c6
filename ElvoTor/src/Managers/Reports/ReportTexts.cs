namespace ElvoTor.Managers.Reports
{
    /// <summary>
    /// Text keys the report generators look up in the language manager. Each key is its own name;
    /// the few values that are not looked up (data members, separators, column phrases) say what
    /// the generators compare or bind them with.
    /// </summary>
    public static class LanguageIndexes
    {
        public static class LanguageEntity
        {
            public const string CKey = "CKey";
            public const string Installation = "Installation";
            public const string Page = "Page";
            public const string Person = "Person";
        }

        public static class LanguageKeys
        {
            public const string CKeyName = "CKeyName";
            public const string CKeyMarking = "CKeyMarking";
            public const string Date = "Date";
            public const string Email = "Email";
            public const string PersonID = "PersonID";
            public const string PersonName = "PersonName";
            public const string PersonNo = "PersonNo";
            public const string Phone = "Phone";
            public const string Status = "Status";
            public const string Type = "Type";
        }
    }

    public static class Localize
    {
        public const string Common_Space = " ";
        public const string Report_Body_LabelFontName = "Arial";
        public const string CylinderInformationExport_RenderPartTable_Marking = "CylinderInformationExport_RenderPartTable_Marking";
        public const string CylinderInformationExport_RenderPartTable_Name = "CylinderInformationExport_RenderPartTable_Name";
        public const string CylinderInformationExport_RenderPartTable_RevisionNumber = "CylinderInformationExport_RenderPartTable_RevisionNumber";
        public const string CylinderInformationExport_RenderPartTable_Title = "CylinderInformationExport_RenderPartTable_Title";
        public const string Report_Body_Cylinder = "Report_Body_Cylinder";
        public const string Report_Body_DateAndTime = "Report_Body_DateAndTime";
        public const string Report_Body_ProjectKey = "Report_Body_ProjectKey";
        public const string Report_Body_ProjectName = "Report_Body_ProjectName";
        public const string Report_Body_SystemKey = "Report_Body_SystemKey";
    }

    /// <summary>
    /// Column phrases as the job result report spells them (split at capitals), and the key
    /// prefix of its column headers.
    /// </summary>
    public static class FormVariablesContext
    {
        public const string Specifications = "Specifications";
        public const string JobType = "Job Type";
        public const string Time = "Time";
        public const string CompletedOn = "Completed On";
        public const string CompletedBy = "Completed By";
        public const string HeaderResult = "HeaderResult";
    }

    public static class CLIQResources
    {
        /// <summary>
        /// The report information members the overdue lists bind to, and the data source name.
        /// </summary>
        public static class Report
        {
            public const string OverdueEmployeesList = "OverdueEmployees";
            public const string OverdueVisitorList = "OverdueVisitors";
            public const string CustomData = "CustomData";
        }
    }

    public static class Globals
    {
        public const string HEADER_FOOTER_SEPARATOR_CHARACTER = " - ";
    }

    public static class DefaultLanguageData
    {
        public const string Headers_Keys = "Headers_Keys";
        public const string Headers_Persons = "Headers_Persons";
    }

    public static class Strings
    {
        public const string cfCreationDate = "cfCreationDate";
        public const string cfDesignation = "cfDesignation";
    }

    public static class Constants
    {
        public const string REPORT_VARIABLE = "REPORT_VARIABLE";
    }

    public static class BRISANIA
    {
        public static class Int
        {
            public static class Communication
            {
                public static class Analysis
                {
                    public const string Gulliexport_SaveExcel_CompanyInfo = "Gulliexport_SaveExcel_CompanyInfo";
                    public const string Gulliexport_SaveExcel_CompanyName = "Gulliexport_SaveExcel_CompanyName";
                    public const string Gulliexport_SaveExcel_CylinderColumn_AlternativeMarking = "Gulliexport_SaveExcel_CylinderColumn_AlternativeMarking";
                    public const string Gulliexport_SaveExcel_CylinderColumn_Colour = "Gulliexport_SaveExcel_CylinderColumn_Colour";
                    public const string Gulliexport_SaveExcel_CylinderColumn_DimensionA = "Gulliexport_SaveExcel_CylinderColumn_DimensionA";
                    public const string Gulliexport_SaveExcel_CylinderColumn_DimensionB = "Gulliexport_SaveExcel_CylinderColumn_DimensionB";
                    public const string Gulliexport_SaveExcel_CylinderColumn_Marking = "Gulliexport_SaveExcel_CylinderColumn_Marking";
                    public const string Gulliexport_SaveExcel_CylinderColumn_Secondname = "Gulliexport_SaveExcel_CylinderColumn_Secondname";
                    public const string Gulliexport_SaveExcel_CylinderColumn_Status = "Gulliexport_SaveExcel_CylinderColumn_Status";
                    public const string Gulliexport_SaveExcel_CylinderColumn_name = "Gulliexport_SaveExcel_CylinderColumn_name";
                    public const string Gulliexport_SaveExcel_Demo = "Gulliexport_SaveExcel_Demo";
                    public const string Gulliexport_SaveExcel_Horizontal = "Gulliexport_SaveExcel_Horizontal";
                    public const string Gulliexport_SaveExcel_Index = "Gulliexport_SaveExcel_Index";
                    public const string Gulliexport_SaveExcel_IndexColumn = "Gulliexport_SaveExcel_IndexColumn";
                    public const string Gulliexport_SaveExcel_KeyColumn_AlternativeMarking = "Gulliexport_SaveExcel_KeyColumn_AlternativeMarking";
                    public const string Gulliexport_SaveExcel_KeyColumn_DeviceType = "Gulliexport_SaveExcel_KeyColumn_DeviceType";
                    public const string Gulliexport_SaveExcel_KeyColumn_Icon = "Gulliexport_SaveExcel_KeyColumn_Icon";
                    public const string Gulliexport_SaveExcel_KeyColumn_Marking = "Gulliexport_SaveExcel_KeyColumn_Marking";
                    public const string Gulliexport_SaveExcel_KeyColumn_Status = "Gulliexport_SaveExcel_KeyColumn_Status";
                    public const string Gulliexport_SaveExcel_KeyColumn_name = "Gulliexport_SaveExcel_KeyColumn_name";
                    public const string Gulliexport_SaveExcel_PropertyType_Res2 = "Gulliexport_SaveExcel_PropertyType_Res2";
                    public const string Gulliexport_SaveExcel_PropertyType_Res3 = "Gulliexport_SaveExcel_PropertyType_Res3";
                    public const string Gulliexport_SaveExcel_PropertyType_Res6 = "Gulliexport_SaveExcel_PropertyType_Res6";
                    public const string Gulliexport_SaveExcel_PropertyType_Res7 = "Gulliexport_SaveExcel_PropertyType_Res7";
                    public const string Gulliexport_SaveExcel_PropertyType_Res8 = "Gulliexport_SaveExcel_PropertyType_Res8";
                    public const string Gulliexport_SaveExcel_Vertical = "Gulliexport_SaveExcel_Vertical";
                    public const string Gulliexport_SaveExcel_max_CylinderColumns = "Gulliexport_SaveExcel_max_CylinderColumns";
                    public const string Gulliexport_SaveExcel_max_keyColumns = "Gulliexport_SaveExcel_max_keyColumns";
                    public const string HandOut_PersonFirstName = "HandOut_PersonFirstName";
                    public const string HandOut_PersonFullName = "HandOut_PersonFullName";
                    public const string HandOut_PersonLastName = "HandOut_PersonLastName";
                    public const string HandOut_PersonReturnDate = "HandOut_PersonReturnDate";
                    public const string HandOut_RegDate = "HandOut_RegDate";
                    public const string LocalAccess_MasterDataExport_Date = "LocalAccess_MasterDataExport_Date";
                    public const string LocalSlid_Generating_lockchart_report = "LocalSlid_Generating_lockchart_report";
                    public const string LocalSlid_Generating_lockchart_report_pages = "LocalSlid_Generating_lockchart_report_pages";
                    public const string LocalSlid_Index = "LocalSlid_Index";
                    public const string LocalSlid_Page = "LocalSlid_Page";
                    public const string LocalSlid_Shipping_Date = "LocalSlid_Shipping_Date";
                }

                public static class BRISANIAEditor
                {
                    public const string CompanyInfo_Clients = "CompanyInfo_Clients";
                }

                public static class Exception
                {
                    public const string common_ProgressViewText = "common_ProgressViewText";
                }
            }

            public static class Main
            {
                public static class Global
                {
                    public const string Main_Statements_OperationCanceled = "Main_Statements_OperationCanceled";
                }
            }

            public static class StandardList
            {
                public static class SystemList
                {
                    public const string IDUser = "IDUser";
                }
            }

            public static class Inspector
            {
                public static class LocalAccess
                {
                    public const string ImportSignalFileError = "ImportSignalFileError";
                }
            }
        }
    }
}
