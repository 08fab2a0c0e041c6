using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    /// <summary>
    /// Sección: TSGUFISectionElectronicKeys version 1.0
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 0)]
    public class SGUFISectionElectronicKeys_1_0 : SGUFISectionData
    {
        #region Campos que contiene la sección

        /// <summary>
        /// Campo que contiene la información del campo AddInfo.
        /// </summary>
        private string    cAddInfo;

        /// <summary>
        /// Campo que contiene la información del campo AltKeyMark.
        /// </summary>
        private string    cAltKeyMark;

        /// <summary>
        /// Campo que contiene la información del campo BoardDateStamp.
        /// </summary>
        private DateTime  cBoardDateStamp;

        /// <summary>
        /// Campo que contiene la información del campo COptions.
        /// </summary>
        private Byte[]    cCOptions;

        /// <summary>
        /// Campo que contiene la información del campo CompVersion.
        /// </summary>
        private Int32     cCompVersion;
                        
        /// <summary>
        /// Campo que contiene la información del campo DeviceType.
        /// </summary>
        private Int16     cDeviceType;
                        
        /// <summary>
        /// Campo que contiene la información del campo FirstXBlock.
        /// </summary>
        private Int32     cFirstXBlock;

        /// <summary>
        /// Campo que contiene la información del campo Flags.
        /// </summary>
        private Int32     cFlags;
                        
        /// <summary>
        /// Campo que contiene la información del campo FromVersion.
        /// </summary>
        private Int32     cFromVersion;
                        
        /// <summary>
        /// Campo que contiene la información del campo HWGRID.
        /// </summary>
        private Int32     cHWGRID;
                        
        /// <summary>
        /// Campo que contiene la información del campo HWUID.
        /// </summary>
        private Int32     cHWUID;
                        
        /// <summary>
        /// Campo que contiene la información del campo IDDelivery.
        /// </summary>
        private Int32     cIDDelivery;
                        
        /// <summary>
        /// Campo que contiene la información del campo IDElec.
        /// </summary>
        private Int32     cIDElec;
                        
        /// <summary>
        /// Campo que contiene la información del campo IDOrder.
        /// </summary>
        private Int32     cIDOrder;
                        
        /// <summary>
        /// Campo que contiene la información del campo IDSystem.
        /// </summary>
        private Int32     cIDSystem;
                        
        /// <summary>
        /// Campo que contiene la información del campo IsComment.
        /// </summary>
        private Boolean   cIsComment;
                        
        /// <summary>
        /// Campo que contiene la información del campo IsLastVersion.
        /// </summary>
        private Boolean   cIsLastVersion;
                        
        /// <summary>
        /// Campo que contiene la información del campo ITCode1.
        /// </summary>
        private Int32     cITCode1;
                        
        /// <summary>
        /// Campo que contiene la información del campo ITCode2.
        /// </summary>
        private Int32     cITCode2;
                        
        /// <summary>
        /// Campo que contiene la información del campo ITCode3.
        /// </summary>
        private Int32     cITCode3;
                        
        /// <summary>
        /// Campo que contiene la información del campo IUID.
        /// </summary>
        private String    cIUID;
                        
        /// <summary>
        /// Campo que contiene la información del campo KeyMark.
        /// </summary>
        private String    cKeyMark;
                        
        /// <summary>
        /// Campo que contiene la información del campo KeyName.
        /// </summary>
        private String    cKeyName;
                        
        /// <summary>
        /// Campo que contiene la información del campo KeyPosition.
        /// </summary>
        private Int32     cKeyPosition;
                        
        /// <summary>
        /// Campo que contiene la información del campo LastXBlock.
        /// </summary>
        private Int32     cLastXBlock;
                        
        /// <summary>
        /// Campo que contiene la información del campo Locked.
        /// </summary>
        private Boolean   cLocked;
                        
        /// <summary>
        /// Campo que contiene la información del campo MarkCod.
        /// </summary>
        private String    cMarkCod;
                        
        /// <summary>
        /// Campo que contiene la información del campo Missing.
        /// </summary>
        private Boolean   cMissing;
                        
        /// <summary>
        /// Campo que contiene la información del campo NumDoorsOpen.
        /// </summary>
        private Int32     cNumDoorsOpen;
                        
        /// <summary>
        /// Campo que contiene la información del campo Pickmarked.
        /// </summary>
        private Boolean   cPickmarked;
                        
        /// <summary>
        /// Campo que contiene la información del campo PID.
        /// </summary>
        private Int32     cPID;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDCatalog.
        /// </summary>
        private Int32     cPIDCatalog;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDConfig.
        /// </summary>
        private Int32     cPIDConfig;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDElecProduct.
        /// </summary>
        private Int32     cPIDElecProduct;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDElecProductHW.
        /// </summary>
        private Int32     cPIDElecProductHW;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDGroup.
        /// </summary>
        private Int32     cPIDGroup;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDMechPos.
        /// </summary>
        private Int32     cPIDMechPos;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDProduct.
        /// </summary>
        private Int32     cPIDProduct;
                        
        /// <summary>
        /// Campo que contiene la información del campo ProgrammedMode.
        /// </summary>
        private Int16     cProgrammedMode;
                        
        /// <summary>
        /// Campo que contiene la información del campo ProgrammingDate.
        /// </summary>
        private DateTime  cProgrammingDate;
                        
        /// <summary>
        /// Campo que contiene la información del campo Quartz.
        /// </summary>
        private Boolean   cQuartz;
                        
        /// <summary>
        /// Campo que contiene la información del campo SerialNo.
        /// </summary>
        private Int32     cSerialNo;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoDSTActive.
        /// </summary>
        private Boolean   cTimeInfoDSTActive;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoDSTSummer.
        /// </summary>
        private DateTime  cTimeInfoDSTSummer;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoDSTWinter.
        /// </summary>
        private DateTime  cTimeInfoDSTWinter;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoEndWork.
        /// </summary>
        private DateTime  cTimeInfoEndWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleFriEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleFriEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleFriStart.
        /// </summary>
        private Int16     cTimeInfoScheduleFriStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleFriWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleFriWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleMonEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleMonEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleMonStart.
        /// </summary>
        private Int16     cTimeInfoScheduleMonStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleMonWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleMonWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleSatEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleSatEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleSatStart.
        /// </summary>
        private Int16     cTimeInfoScheduleSatStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleSatWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleSatWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleSunEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleSunEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleSunStart.
        /// </summary>
        private Int16     cTimeInfoScheduleSunStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleSunWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleSunWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleThuEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleThuEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleThuStart.
        /// </summary>
        private Int16     cTimeInfoScheduleThuStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleThuWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleThuWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleTueEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleTueEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleTueStart.
        /// </summary>
        private Int16     cTimeInfoScheduleTueStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleTueWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleTueWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleWedEnd.
        /// </summary>
        private Int16     cTimeInfoScheduleWedEnd;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleWedStart.
        /// </summary>
        private Int16     cTimeInfoScheduleWedStart;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoScheduleWedWork.
        /// </summary>
        private Boolean   cTimeInfoScheduleWedWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoStartWork.
        /// </summary>
        private DateTime  cTimeInfoStartWork;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoWorkMode.
        /// </summary>
        private Int16     cTimeInfoWorkMode;
                        
        /// <summary>
        /// Campo que contiene la información del campo TimeInfoZoneOffset.
        /// </summary>
        private Int16     cTimeInfoZoneOffset;
                        
        /// <summary>
        /// Campo que contiene la información del campo ToVersion.
        /// </summary>
        private Int32     cToVersion;
                        
        /// <summary>
        /// Campo que contiene la información del campo ExtendedMemory.
        /// </summary>
        private Boolean   cExtendedMemory;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDFirmware.
        /// </summary>
        private Int32     cPIDFirmware;
                        
        /// <summary>
        /// Campo que contiene la información del campo PIDFirmwareHW.
        /// </summary>
        private Int32     cPIDFirmwareHW;

        /// <summary>
        /// Campo que contiene la información del campo FuturePlanned.
        /// </summary>
        private Boolean   cFuturePlanned;
                        
        /// <summary>
        /// Campo que contiene la información del campo DeletedStatus.
        /// </summary>
        private Int16     cDeletedStatus;

        #endregion

        #region Constructor

        /// <summary>
        /// Crea una nueva instancia de <see cref="SGUFISectionElectronicKeys_1_0"/>.
        /// </summary>
        public SGUFISectionElectronicKeys_1_0()
        {

        }

        #endregion

        #region Propiedades / Getters - Setters

        /// <summary>
        /// Propiedad que recupera o establece la información del campo AddInfo.
        /// </summary>
        public String AddInfo
        {
            // None of the setters validate. Strings may be null or empty, and numbers and dates
            // are stored exactly as given. Read relies on this to copy the file values in
            // unchanged.
            get { return cAddInfo; }
            set { cAddInfo = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo AltKeyMark.
        /// </summary>
        public String AltKeyMark
        {
            get { return cAltKeyMark; }
            set { cAltKeyMark = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo BoardDateStamp.
        /// </summary>
        public DateTime BoardDateStamp
        {
            get { return cBoardDateStamp; }
            set { cBoardDateStamp = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo COptions.
        /// </summary>
        public Byte[] COptions
        {
            // The getter hands out the stored array itself, and the setter stores whatever
            // reference it is given, null included. Changes made through one reference are visible
            // through the other.
            get { return cCOptions; }
            set { cCOptions = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo CompVersion.
        /// </summary>
        public Int32 CompVersion
        {
            get { return cCompVersion; }
            set { cCompVersion = value; }
        }
                
        /// <summary>
        /// Propiedad que recupera o establece la información del campo DeviceType.
        /// </summary>
        public Int16 DeviceType
        {
            get { return cDeviceType; }
            set { cDeviceType = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo FirstXBlock.
        /// </summary>
        public Int32 FirstXBlock
        {
            get { return cFirstXBlock; }
            set { cFirstXBlock = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo Flags.
        /// </summary>
        public Int32 Flags
        {
            get { return cFlags; }
            set { cFlags = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo FromVersion.
        /// </summary>
        public Int32 FromVersion
        {
            get { return cFromVersion; }
            set { cFromVersion = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo HWGRID.
        /// </summary>
        public Int32 HWGRID
        {
            get { return cHWGRID; }
            set { cHWGRID = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo HWUID.
        /// </summary>
        public Int32 HWUID
        {
            get { return cHWUID; }
            set { cHWUID = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IDDelivery.
        /// </summary>
        public Int32 IDDelivery
        {
            get { return cIDDelivery; }
            set { cIDDelivery = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IDElec.
        /// </summary>
        public Int32 IDElec
        {
            get { return cIDElec; }
            set { cIDElec = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IDOrder.
        /// </summary>
        public Int32 IDOrder
        {
            get { return cIDOrder; }
            set { cIDOrder = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IDSystem.
        /// </summary>
        public Int32 IDSystem
        {
            get { return cIDSystem; }
            set { cIDSystem = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IsComment.
        /// </summary>
        public Boolean IsComment
        {
            get { return cIsComment; }
            set { cIsComment = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IsLastVersion.
        /// </summary>
        public Boolean IsLastVersion
        {
            get { return cIsLastVersion; }
            set { cIsLastVersion = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ITCode1.
        /// </summary>
        public Int32 ITCode1
        {
            get { return cITCode1; }
            set { cITCode1 = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ITCode2.
        /// </summary>
        public Int32 ITCode2
        {
            get { return cITCode2; }
            set { cITCode2 = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ITCode3.
        /// </summary>
        public Int32 ITCode3
        {
            get { return cITCode3; }
            set { cITCode3 = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo IUID.
        /// </summary>
        public String IUID
        {
            get { return cIUID; }
            set { cIUID = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo KeyMark.
        /// </summary>
        public String KeyMark
        {
            get { return cKeyMark; }
            set { cKeyMark = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo KeyName.
        /// </summary>
        public String KeyName
        {
            get { return cKeyName; }
            set { cKeyName = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo KeyPosition.
        /// </summary>
        public Int32 KeyPosition
        {
            get { return cKeyPosition; }
            set { cKeyPosition = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo LastXBlock.
        /// </summary>
        public Int32 LastXBlock
        {
            get { return cLastXBlock; }
            set { cLastXBlock = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo Locked.
        /// </summary>
        public Boolean Locked
        {
            get { return cLocked; }
            set { cLocked = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo MarkCod.
        /// </summary>
        public String MarkCod
        {
            get { return cMarkCod; }
            set { cMarkCod = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo Missing.
        /// </summary>
        public Boolean Missing
        {
            get { return cMissing; }
            set { cMissing = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo NumDoorsOpen.
        /// </summary>
        public Int32 NumDoorsOpen
        {
            get { return cNumDoorsOpen; }
            set { cNumDoorsOpen = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo Pickmarked.
        /// </summary>
        public Boolean Pickmarked
        {
            get { return cPickmarked; }
            set { cPickmarked = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PID.
        /// </summary>
        public Int32 PID
        {
            get { return cPID; }
            set { cPID = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDCatalog.
        /// </summary>
        public Int32 PIDCatalog
        {
            get { return cPIDCatalog; }
            set { cPIDCatalog = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDConfig.
        /// </summary>
        public Int32 PIDConfig
        {
            get { return cPIDConfig; }
            set { cPIDConfig = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDElecProduct.
        /// </summary>
        public Int32 PIDElecProduct
        {
            get { return cPIDElecProduct; }
            set { cPIDElecProduct = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDElecProductHW.
        /// </summary>
        public Int32 PIDElecProductHW
        {
            get { return cPIDElecProductHW; }
            set { cPIDElecProductHW = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDGroup.
        /// </summary>
        public Int32 PIDGroup
        {
            get { return cPIDGroup; }
            set { cPIDGroup = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDMechPos.
        /// </summary>
        public Int32 PIDMechPos
        {
            get { return cPIDMechPos; }
            set { cPIDMechPos = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDProduct.
        /// </summary>
        public Int32 PIDProduct
        {
            get { return cPIDProduct; }
            set { cPIDProduct = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ProgrammedMode.
        /// </summary>
        public Int16 ProgrammedMode
        {
            get { return cProgrammedMode; }
            set { cProgrammedMode = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ProgrammingDate.
        /// </summary>
        public DateTime ProgrammingDate
        {
            get { return cProgrammingDate; }
            set { cProgrammingDate = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo Quartz.
        /// </summary>
        public Boolean Quartz
        {
            get { return cQuartz; }
            set { cQuartz = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo SerialNo.
        /// </summary>
        public Int32 SerialNo
        {
            get { return cSerialNo; }
            set { cSerialNo = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoDSTActive.
        /// </summary>
        public Boolean TimeInfoDSTActive
        {
            get { return cTimeInfoDSTActive; }
            set { cTimeInfoDSTActive = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoDSTSummer.
        /// </summary>
        public DateTime TimeInfoDSTSummer
        {
            get { return cTimeInfoDSTSummer; }
            set { cTimeInfoDSTSummer = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoDSTWinter.
        /// </summary>
        public DateTime TimeInfoDSTWinter
        {
            get { return cTimeInfoDSTWinter; }
            set { cTimeInfoDSTWinter = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoEndWork.
        /// </summary>
        public DateTime TimeInfoEndWork
        {
            get { return cTimeInfoEndWork; }
            set { cTimeInfoEndWork = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleFriEnd.
        /// </summary>
        public Int16 TimeInfoScheduleFriEnd
        {
            get { return cTimeInfoScheduleFriEnd; }
            set { cTimeInfoScheduleFriEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleFriStart.
        /// </summary>
        public Int16 TimeInfoScheduleFriStart
        {
            get { return cTimeInfoScheduleFriStart; }
            set { cTimeInfoScheduleFriStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleFriWork.
        /// </summary>
        public Boolean TimeInfoScheduleFriWork
        {
            get { return cTimeInfoScheduleFriWork; }
            set { cTimeInfoScheduleFriWork = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleMonEnd.
        /// </summary>
        public Int16 TimeInfoScheduleMonEnd
        {
            get { return cTimeInfoScheduleMonEnd; }
            set { cTimeInfoScheduleMonEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleMonStart.
        /// </summary>
        public Int16 TimeInfoScheduleMonStart
        {
            get { return cTimeInfoScheduleMonStart; }
            set { cTimeInfoScheduleMonStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleMonWork.
        /// </summary>
        public Boolean TimeInfoScheduleMonWork
        {
            get { return cTimeInfoScheduleMonWork; }
            set { cTimeInfoScheduleMonWork = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleSatEnd.
        /// </summary>
        public Int16 TimeInfoScheduleSatEnd
        {
            get { return cTimeInfoScheduleSatEnd; }
            set { cTimeInfoScheduleSatEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleSatStart.
        /// </summary>
        public Int16 TimeInfoScheduleSatStart
        {
            get { return cTimeInfoScheduleSatStart; }
            set { cTimeInfoScheduleSatStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleSatWork.
        /// </summary>
        public Boolean TimeInfoScheduleSatWork
        {
            get { return cTimeInfoScheduleSatWork; }
            set { cTimeInfoScheduleSatWork = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleSunEnd.
        /// </summary>
        public Int16 TimeInfoScheduleSunEnd
        {
            get { return cTimeInfoScheduleSunEnd; }
            set { cTimeInfoScheduleSunEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleSunStart.
        /// </summary>
        public Int16 TimeInfoScheduleSunStart
        {
            get { return cTimeInfoScheduleSunStart; }
            set { cTimeInfoScheduleSunStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleSunWork.
        /// </summary>
        public Boolean TimeInfoScheduleSunWork
        {
            get { return cTimeInfoScheduleSunWork; }
            set { cTimeInfoScheduleSunWork = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleThuEnd.
        /// </summary>
        public Int16 TimeInfoScheduleThuEnd
        {
            get { return cTimeInfoScheduleThuEnd; }
            set { cTimeInfoScheduleThuEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleThuStart.
        /// </summary>
        public Int16 TimeInfoScheduleThuStart
        {
            get { return cTimeInfoScheduleThuStart; }
            set { cTimeInfoScheduleThuStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleThuWork.
        /// </summary>
        public Boolean TimeInfoScheduleThuWork
        {
            get { return cTimeInfoScheduleThuWork; }
            set { cTimeInfoScheduleThuWork = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleTueEnd.
        /// </summary>
        public Int16 TimeInfoScheduleTueEnd
        {
            get { return cTimeInfoScheduleTueEnd; }
            set { cTimeInfoScheduleTueEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleTueStart.
        /// </summary>
        public Int16 TimeInfoScheduleTueStart
        {
            get { return cTimeInfoScheduleTueStart; }
            set { cTimeInfoScheduleTueStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleTueWork.
        /// </summary>
        public Boolean TimeInfoScheduleTueWork
        {
            get { return cTimeInfoScheduleTueWork; }
            set { cTimeInfoScheduleTueWork = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleWedEnd.
        /// </summary>
        public Int16 TimeInfoScheduleWedEnd
        {
            get { return cTimeInfoScheduleWedEnd; }
            set { cTimeInfoScheduleWedEnd = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleWedStart.
        /// </summary>
        public Int16 TimeInfoScheduleWedStart
        {
            get { return cTimeInfoScheduleWedStart; }
            set { cTimeInfoScheduleWedStart = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoScheduleWedWork.
        /// </summary>
        public Boolean TimeInfoScheduleWedWork
        {
            get { return cTimeInfoScheduleWedWork; }
            set { cTimeInfoScheduleWedWork = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoStartWork.
        /// </summary>
        public DateTime TimeInfoStartWork
        {
            get { return cTimeInfoStartWork; }
            set { cTimeInfoStartWork = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoWorkMode.
        /// </summary>
        public Int16 TimeInfoWorkMode
        {
            get { return cTimeInfoWorkMode; }
            set { cTimeInfoWorkMode = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo TimeInfoZoneOffset.
        /// </summary>
        public Int16 TimeInfoZoneOffset
        {
            get { return cTimeInfoZoneOffset; }
            set { cTimeInfoZoneOffset = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ToVersion.
        /// </summary>
        public Int32 ToVersion
        {
            get { return cToVersion; }
            set { cToVersion = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo ExtendedMemory.
        /// </summary>
        public Boolean ExtendedMemory
        {
            get { return cExtendedMemory; }
            set { cExtendedMemory = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDFirmware.
        /// </summary>
        public Int32 PIDFirmware
        {
            get { return cPIDFirmware; }
            set { cPIDFirmware = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo PIDFirmwareHW.
        /// </summary>
        public Int32 PIDFirmwareHW
        {
            get { return cPIDFirmwareHW; }
            set { cPIDFirmwareHW = value; }
        }
        
        /// <summary>
        /// Propiedad que recupera o establece la información del campo FuturePlanned.
        /// </summary>
        public Boolean FuturePlanned
        {
            get { return cFuturePlanned; }
            set { cFuturePlanned = value; }
        }

        /// <summary>
        /// Propiedad que recupera o establece la información del campo DeletedStatus.
        /// </summary>
        public Int16 DeletedStatus
        {
            get { return cDeletedStatus; }
            set { cDeletedStatus = value; }
        }
        #endregion

        #region Funciones virtuales de SGUFISectionData

        /// <summary>
        /// Lee los datos de la sección desde el lector binario.
        /// </summary>
        /// <param name="reader">Lector binario.</param>
        /// <param name="version">Versión del registro del fichero.</param>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base record is read first because the stream is strictly sequential. Whatever
            // the base class consumes sits before these fields in the file, so moving this call
            // lower would shift every value below it. CanReadMoreFields is only checked after this
            // call, so any state it depends on from the base read is in place by then.
            base.Read(reader, version);

            // The gate is version 1.0, the only layout this class knows. When CanReadMoreFields
            // refuses it, the method returns before reading anything of its own. Every property
            // then keeps its language default: null strings and null COptions, zero numbers, false
            // flags, and DateTime.MinValue dates. Callers cannot tell a skipped record from one
            // whose stored values happen to be those defaults.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // The fields carry no tags or lengths of their own, so their position alone identifies
            // them. This sequence must match the file byte for byte. Inserting, removing or
            // reordering one call shifts every later value into the wrong property, without an
            // error unless the reader runs off the end. No read is wrapped in error handling. If
            // the reader throws part way, properties already assigned keep their new values and
            // the rest keep what they held before, so the object can be left half filled. Up to
            // ToVersion the order is alphabetical by property name, not grouped by meaning. That
            // is why identity, hardware and schedule values interleave.
            AddInfo = reader.ReadString();
            AltKeyMark = reader.ReadString();
            // Every ReadDateTime call takes the same fixed encoding from the reader. Five date
            // fields in this record rely on it, and each must stay a ReadDateTime at its exact
            // slot.
            BoardDateStamp = reader.ReadDateTime();
            // COptions comes from a string-shaped value in the stream that ReadStringAsBytes turns
            // into a byte array, not from a raw byte block. Replacing it with ReadString, or with
            // a fixed-length byte read, would consume a different amount of data and misalign
            // everything after it.
            COptions = reader.ReadStringAsBytes();
            CompVersion = reader.ReadInteger();
            // DeviceType is stored as a 16-bit value, so it is read with ReadShort into an Int16.
            // The read width must match the property type and the file. Using ReadInteger here
            // would consume two extra bytes and shift the following fields.
            DeviceType = reader.ReadShort();
            // FirstXBlock is read here and LastXBlock much later, because each sits where its name
            // falls alphabetically. They are not adjacent in the file even though the names pair
            // up.
            FirstXBlock = reader.ReadInteger();
            Flags = reader.ReadInteger();
            FromVersion = reader.ReadInteger();
            // HWGRID and HWUID are adjacent 32-bit reads of the same width. Swapping them would
            // not misalign the stream but would exchange the two values.
            HWGRID = reader.ReadInteger();
            HWUID = reader.ReadInteger();
            IDDelivery = reader.ReadInteger();
            IDElec = reader.ReadInteger();
            IDOrder = reader.ReadInteger();
            IDSystem = reader.ReadInteger();
            // Boolean fields are interleaved with integers exactly where their names fall
            // alphabetically. Each ReadBoolean consumes the reader's boolean encoding, so dropping
            // or moving one misaligns the rest.
            IsComment = reader.ReadBoolean();
            IsLastVersion = reader.ReadBoolean();
            // ITCode1 to ITCode3 are three consecutive 32-bit reads. Their order inside the triple
            // matters for the same reason.
            ITCode1 = reader.ReadInteger();
            ITCode2 = reader.ReadInteger();
            ITCode3 = reader.ReadInteger();
            // IUID, KeyMark and KeyName are three consecutive strings with no separator other than
            // the reader's own string encoding. If one is read out of turn, the values land in a
            // neighbouring name without any type mismatch to reveal it.
            IUID = reader.ReadString();
            KeyMark = reader.ReadString();
            KeyName = reader.ReadString();
            // KeyPosition is a 32-bit integer read directly after the three strings. Its value is
            // taken as stored, with no range check.
            KeyPosition = reader.ReadInteger();
            LastXBlock = reader.ReadInteger();
            Locked = reader.ReadBoolean();
            MarkCod = reader.ReadString();
            Missing = reader.ReadBoolean();
            // NumDoorsOpen is taken as stored. A negative or very large value from the file is
            // kept unchanged because Int32 holds any value the reader returns.
            NumDoorsOpen = reader.ReadInteger();
            Pickmarked = reader.ReadBoolean();
            // The PID group runs in alphabetical order: PID, PIDCatalog, PIDConfig,
            // PIDElecProduct, PIDElecProductHW, PIDGroup, PIDMechPos, PIDProduct. All eight are
            // 32-bit reads. A swap between two of them keeps the stream aligned but exchanges
            // their values, which no later read would detect.
            PID = reader.ReadInteger();
            PIDCatalog = reader.ReadInteger();
            PIDConfig = reader.ReadInteger();
            PIDElecProduct = reader.ReadInteger();
            PIDElecProductHW = reader.ReadInteger();
            PIDGroup = reader.ReadInteger();
            PIDMechPos = reader.ReadInteger();
            PIDProduct = reader.ReadInteger();
            // ProgrammedMode is another 16-bit field placed between 32-bit values. Its narrower
            // width is part of the layout, not a choice that can be widened in this class alone.
            ProgrammedMode = reader.ReadShort();
            ProgrammingDate = reader.ReadDateTime();
            Quartz = reader.ReadBoolean();
            // SerialNo is a 32-bit read taken as stored, with no check on its value.
            SerialNo = reader.ReadInteger();
            // The time settings begin here and keep the alphabetical rule. TimeInfoDST* and
            // TimeInfoEndWork come before the weekly schedule, while TimeInfoStartWork comes after
            // it, even though start and end look like a pair.
            TimeInfoDSTActive = reader.ReadBoolean();
            TimeInfoDSTSummer = reader.ReadDateTime();
            TimeInfoDSTWinter = reader.ReadDateTime();
            TimeInfoEndWork = reader.ReadDateTime();
            // Each weekday is stored as End (short), Start (short), Work (boolean), in that order,
            // with End before Start. The days follow alphabetical order, Fri, Mon, Sat, Sun, Thu,
            // Tue, Wed, not calendar order. Sorting these lines by weekday, or putting Start
            // before End, would assign the values to the wrong day or swap the bounds, and the
            // types would still line up.
            TimeInfoScheduleFriEnd = reader.ReadShort();
            TimeInfoScheduleFriStart = reader.ReadShort();
            TimeInfoScheduleFriWork = reader.ReadBoolean();
            // Monday follows Friday only because of the alphabetical layout. Each day block is the
            // same seven units of reads, so a mistake inside one block shifts only as far as the
            // types happen to coincide.
            TimeInfoScheduleMonEnd = reader.ReadShort();
            TimeInfoScheduleMonStart = reader.ReadShort();
            TimeInfoScheduleMonWork = reader.ReadBoolean();
            TimeInfoScheduleSatEnd = reader.ReadShort();
            TimeInfoScheduleSatStart = reader.ReadShort();
            TimeInfoScheduleSatWork = reader.ReadBoolean();
            TimeInfoScheduleSunEnd = reader.ReadShort();
            TimeInfoScheduleSunStart = reader.ReadShort();
            TimeInfoScheduleSunWork = reader.ReadBoolean();
            TimeInfoScheduleThuEnd = reader.ReadShort();
            TimeInfoScheduleThuStart = reader.ReadShort();
            TimeInfoScheduleThuWork = reader.ReadBoolean();
            TimeInfoScheduleTueEnd = reader.ReadShort();
            TimeInfoScheduleTueStart = reader.ReadShort();
            TimeInfoScheduleTueWork = reader.ReadBoolean();
            TimeInfoScheduleWedEnd = reader.ReadShort();
            TimeInfoScheduleWedStart = reader.ReadShort();
            TimeInfoScheduleWedWork = reader.ReadBoolean();
            // TimeInfoStartWork sits after the whole schedule block, not next to TimeInfoEndWork.
            // That placement is alphabetical and must be kept.
            TimeInfoStartWork = reader.ReadDateTime();
            // Work mode and zone offset are both 16-bit reads. Neither value is range-checked
            // here; whatever the file holds is stored as is.
            TimeInfoWorkMode = reader.ReadShort();
            TimeInfoZoneOffset = reader.ReadShort();
            // ToVersion is the last field in the alphabetical run. Everything after it follows a
            // separate order.
            ToVersion = reader.ReadInteger();
            // ExtendedMemory, PIDFirmware, PIDFirmwareHW, FuturePlanned and DeletedStatus are not
            // in alphabetical order and come after the sorted block. New fields at the end of this
            // layout follow that pattern. Sorting them into the block above would break reading of
            // existing files.
            ExtendedMemory = reader.ReadBoolean();
            PIDFirmware = reader.ReadInteger();
            PIDFirmwareHW = reader.ReadInteger();
            // FuturePlanned is a single boolean between the firmware identifiers and the final
            // 16-bit status. Its position is fixed by the file, not by meaning.
            FuturePlanned = reader.ReadBoolean();
            // DeletedStatus is the last value of the record and is read as Int16. Nothing after it
            // is consumed here, so any trailing data in the record is left for the next reader
            // call.
            DeletedStatus = reader.ReadShort();
        }

        #endregion
    }
}
