/*
 * Turns database rows into Person objects. GenerateFieldIndexes looks up the ordinal of each of
 * the thirty person columns once and stores it in the matching public field. Read and ReadOld then
 * use those ordinals to fill a new Person from the current row. Read takes Title as a string and
 * also fills Suffix and Photo when their ordinals are not -1. ReadOld takes Title from a byte
 * column and leaves Suffix and Photo unset. Both methods turn DateTime.MinValue in the
 * employee-valid and visitor-out columns into null.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using System;
using ElvoTor.Types.Keys;
using ElvoTor.DataModel.SubModel.Person;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class PersonFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// All ordinals start at -1. Read and ReadOld treat -1 in IDSystem, Suffix and Photo as a
        /// column to skip, and read every other column without such a check.
        /// </summary>
        public int IDSystem = -1;

        public int ID = -1;
        public int Title = -1;
        public int FirstName = -1;
        public int MiddleName = -1;
        public int LastName = -1;
        public int Suffix = -1;
        public int Type = -1;
        public int Number = -1;
        public int Status = -1;
        public int Phone = -1;
        public int WorkFax = -1;
        public int Email = -1;
        public int Organization = -1;
        public int WorkPlace = -1;
        public int Profession = -1;
        public int Department = -1;
        public int Office = -1;
        public int Notes = -1;
        public int CreationDateTime = -1;
        public int EmployeeValidDateTime = -1;
        public int IDUser = -1;
        public int VisitorInDateTime = -1;
        public int VisitorOutDateTime = -1;
        public int AddressStreet = -1;
        public int AddressCity = -1;
        public int AddressZipCode = -1;
        public int AddressState = -1;
        public int AddressCountry = -1;
        public int Photo = -1;

        /// <summary>
        /// This tests ID rather than IDSystem, unlike the other indexers. A result set where
        /// IDSystem stays -1 therefore still counts as initialized, and the read methods leave
        /// person.IDSystem at its default.
        /// </summary>
        public bool IsInitialized
        {
            get 
            {
                return ID != -1;
            }
        }

        /// <summary>
        /// Must run before Read or ReadOld. Each call overwrites all thirty ordinals, so one
        /// instance serves one column layout at a time.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex( EConstants.CN_ID_SYSTEM );
            ID = rows.GetFieldIndex( EConstants.CN_ID );
            Title = rows.GetFieldIndex( EConstants.CN_TITLE );
            FirstName = rows.GetFieldIndex( EConstants.CN_FIRST_NAME );
            MiddleName = rows.GetFieldIndex( EConstants.CN_MIDDLE_NAME );
            LastName = rows.GetFieldIndex( EConstants.CN_LAST_NAME );
            Suffix = rows.GetFieldIndex(EConstants.CN_SUFFIX);
            Type = rows.GetFieldIndex( EConstants.CN_TYPE );
            Number = rows.GetFieldIndex( EConstants.CN_NUMBER );
            Status = rows.GetFieldIndex( EConstants.CN_STATUS );
            Phone = rows.GetFieldIndex( EConstants.CN_PHONE );
            WorkFax = rows.GetFieldIndex( EConstants.CN_WORK_FAX );
            Email = rows.GetFieldIndex( EConstants.CN_EMAIL );
            Organization = rows.GetFieldIndex( EConstants.CN_ORGANIZATION );
            WorkPlace = rows.GetFieldIndex( EConstants.CN_WORK_PLACE );
            Profession = rows.GetFieldIndex( EConstants.CN_PROFESSION );
            Department = rows.GetFieldIndex( EConstants.CN_DEPARTMENT );
            Office = rows.GetFieldIndex( EConstants.CN_OFFICE );
            Notes = rows.GetFieldIndex( EConstants.CN_NOTES );
            CreationDateTime = rows.GetFieldIndex( EConstants.CN_CREATION_DATE_TIME );
            EmployeeValidDateTime = rows.GetFieldIndex( EConstants.CN_EMPLOYEE_VALID_DATETIME );
            IDUser = rows.GetFieldIndex( EConstants.CN_ID_USER );
            VisitorInDateTime = rows.GetFieldIndex( EConstants.CN_VISITOR_IN_DATETIME );
            VisitorOutDateTime = rows.GetFieldIndex( EConstants.CN_VISITOR_OUT_DATETIME );
            AddressStreet = rows.GetFieldIndex( EConstants.CN_ADDRESS_STREET );
            AddressCity = rows.GetFieldIndex( EConstants.CN_ADDRESS_CITY );
            AddressZipCode = rows.GetFieldIndex( EConstants.CN_ADDRESS_ZIP_CODE );
            AddressState = rows.GetFieldIndex( EConstants.CN_ADDRESS_STATE );
            AddressCountry = rows.GetFieldIndex( EConstants.CN_ADDRESS_COUNTRY );
            Photo = rows.GetFieldIndex( EConstants.CN_PHOTO );            
        }

        public Person Read(IDatabaseRows rows)
        {
            // Disposed when Read returns, so every Person setter below runs within its scope.
            using var ignorer = new ValidationsIgnorer();
            var person = new Person();            
            // IDSystem is optional: when its ordinal is -1, the property keeps whatever value
            // Person gives it on construction.
            if (IDSystem != -1)
                person.IDSystem = rows.GetInteger( IDSystem );

            // ID, Title and the name parts are read without a -1 check, so their ordinals must be
            // valid.
            person.ID = rows.GetInteger( ID );
            person.Title = rows.GetString( Title );
            person.FirstName = rows.GetString( FirstName );
            person.MiddleName = rows.GetString( MiddleName );
            person.LastName = rows.GetString( LastName );
            
            // Suffix is read only when its ordinal is not -1; otherwise Person's own default
            // stays.
            if( Suffix != -1 )
                person.Suffix = rows.GetString( Suffix );

            // Type and Status come from byte columns cast to enums. The cast does not check that
            // the byte names a defined member.
            person.Type = (PersonType) rows.GetByte( Type );
            person.Number = rows.GetString( Number );
            person.Status =  (PersonStatus)rows.GetByte( Status );
            person.Phone = rows.GetString( Phone );
            person.WorkFax = rows.GetString( WorkFax );
            person.Email = rows.GetString( Email );
            person.Organization = rows.GetString( Organization );
            person.WorkPlace = rows.GetString( WorkPlace );
            person.Profession = rows.GetString( Profession );
            person.Department = rows.GetString( Department );
            person.Office = rows.GetString( Office );
            person.Notes = rows.GetString( Notes );
            // CreationDateTime keeps a MinValue exactly as read; no null mapping applies to it.
            person.CreationDateTime = rows.GetDateTime( CreationDateTime );
            // A stored DateTime.MinValue is replaced by null, while any other value is kept as
            // read.
            person.EmployeeValidDateTime = rows.GetDateTime(EmployeeValidDateTime);            
            if( person.EmployeeValidDateTime == DateTime.MinValue )
                person.EmployeeValidDateTime = null;
            
            person.IDUser = rows.GetInteger( IDUser );
            // VisitorInDateTime is stored as read; only VisitorOutDateTime below gets the
            // MinValue-to-null mapping.
            person.VisitorInDateTime = rows.GetDateTime( VisitorInDateTime );
            person.VisitorOutDateTime = rows.GetDateTime( VisitorOutDateTime );

            if( person.VisitorOutDateTime == DateTime.MinValue )
                person.VisitorOutDateTime = null;

            person.AddressStreet = rows.GetString( AddressStreet );
            person.AddressCity = rows.GetString( AddressCity );
            person.AddressZipCode = rows.GetString( AddressZipCode );
            person.AddressState = rows.GetString( AddressState );
            person.AddressCountry = rows.GetString( AddressCountry );

            // Photo is optional, like Suffix. When its ordinal is not -1, the column's bytes are
            // assigned through GetBytes.
            if (Photo != -1)
                person.Photo = rows.GetBytes(Photo);

            return person;
        }

        /// <summary>
        /// Fills a Person from rows whose Title column holds a byte rather than text, using the
        /// same ordinals as Read. Suffix and Photo are never read here, so they keep Person's
        /// defaults.
        /// </summary>
        public Person ReadOld(IDatabaseRows rows)
        {
            using var ignorer = new ValidationsIgnorer();
            var person = new Person();
            if (IDSystem != -1)
                person.IDSystem = rows.GetInteger(IDSystem);

            person.ID = rows.GetInteger(ID);
            // String concatenation converts the byte to its decimal text; for example, a stored 3
            // becomes the Title "3".
            person.Title = "" + rows.GetByte(Title);
            person.FirstName = rows.GetString(FirstName);
            person.MiddleName = rows.GetString(MiddleName);
            person.LastName = rows.GetString(LastName);
            person.Type = (PersonType)rows.GetByte(Type);
            person.Number = rows.GetString(Number);
            person.Status = (PersonStatus)rows.GetByte(Status);
            person.Phone = rows.GetString(Phone);
            person.WorkFax = rows.GetString(WorkFax);
            person.Email = rows.GetString(Email);
            person.Organization = rows.GetString(Organization);
            person.WorkPlace = rows.GetString(WorkPlace);
            person.Profession = rows.GetString(Profession);
            person.Department = rows.GetString(Department);
            person.Office = rows.GetString(Office);
            person.Notes = rows.GetString(Notes);
            person.CreationDateTime = rows.GetDateTime(CreationDateTime);
            // Same mapping as in Read: MinValue becomes null and any other value is kept.
            person.EmployeeValidDateTime = rows.GetDateTime(EmployeeValidDateTime);
            if (person.EmployeeValidDateTime == DateTime.MinValue)
                person.EmployeeValidDateTime = null;

            person.IDUser = rows.GetInteger(IDUser);
            person.VisitorInDateTime = rows.GetDateTime(VisitorInDateTime);
            person.VisitorOutDateTime = rows.GetDateTime(VisitorOutDateTime);

            if (person.VisitorOutDateTime == DateTime.MinValue)
                person.VisitorOutDateTime = null;

            person.AddressStreet = rows.GetString(AddressStreet);
            person.AddressCity = rows.GetString(AddressCity);
            person.AddressZipCode = rows.GetString(AddressZipCode);
            person.AddressState = rows.GetString(AddressState);
            person.AddressCountry = rows.GetString(AddressCountry);

            return person;
        }
    }
}
