/*
 * Holds the people linked to a system in four parallel blocks: contact, customer, dealer and
 * responsible. It also holds a set of identifiers and a from/to version pair, and fills all of
 * them from a stream in one fixed pass. Read first lets the base class consume its own part. It
 * then calls CanReadMoreFields with version 1.0 and returns early if that gives false. Otherwise
 * it pulls 140 values (129 strings, 10 integers, 1 boolean) in an exact sequence, so the order of
 * the assignments is the section's layout.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemPersons
{
    /// <summary>
    /// The attribute pairs this class with the SystemPersons section type and the numbers 1 and 0.
    /// These match the 1.0 version that Read passes to CanReadMoreFields, so a layout change here
    /// would mean changing both places together.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.SystemPersons, 1, 0)]
    public class SGUFISectionSystemPersons_1_0 : SGUFISectionData
    {
        /// <summary>
        /// Properties are declared in the same order Read fills them, but only the order of the
        /// assignments in Read decides what lands where. Reordering declarations alone changes
        /// nothing.
        /// </summary>
        public string ContactNumber { get; set; }

        public string ContactDepartment { get; set; }

        public string ContactElectronicAddress1 { get; set; }

        public string ContactElectronicAddress2 { get; set; }

        public string ContactElectronicAddress3 { get; set; }

        /// <summary>
        /// One of only three per-role employee numbers held as int: contact, customer and dealer.
        /// The responsible counterpart is a string, and each one is read with the matching reader
        /// call.
        /// </summary>
        public int OldContactEmployeeNumber { get; set; }

        public string ContactExtension { get; set; }

        public string ContactMobile { get; set; }

        public string ContactName_FormOfAddress { get; set; }

        public string ContactName_Name { get; set; }

        public string ContactName_NickName { get; set; }

        public string ContactName_PostName { get; set; }

        public string ContactName_SurNames { get; set; }

        public string ContactNotes { get; set; }

        public string ContactOffice { get; set; }

        public string ContactOrganization { get; set; }

        public string ContactOrganizationPhone { get; set; }

        public string ContactPager { get; set; }

        public string ContactPartAddress_City { get; set; }

        public string ContactPartAddress_Country { get; set; }

        public string ContactPartAddress_State { get; set; }

        public string ContactPartAddress_Street { get; set; }

        public string ContactPartAddress_Zipcode { get; set; }

        public string ContactPartPhone { get; set; }

        public string ContactWorkAddress_City { get; set; }

        public string ContactWorkAddress_Country { get; set; }

        public string ContactWorkAddress_State { get; set; }

        public string ContactWorkAddress_Street { get; set; }

        public string ContactWorkAddress_ZipCode { get; set; }

        public string ContactWorkFax { get; set; }

        public string ContactWorkPhone { get; set; }

        public string ContactWorkPhone2 { get; set; }

        public string ContactWorkPlace { get; set; }

        /// <summary>
        /// The customer block starts with the department rather than a number. CustomerNumber is
        /// read later, right after CustomerNotes, so this block is not a renamed copy of the
        /// contact block's order.
        /// </summary>
        public string CustomerDepartment { get; set; }

        public string CustomerElectronicAddress1 { get; set; }

        public string CustomerElectronicAddress2 { get; set; }

        public string CustomerElectronicAddress3 { get; set; }

        public int OldCustomerEmployeeNumber { get; set; }

        public string CustomerExtension { get; set; }

        public string CustomerMobile { get; set; }

        public string CustomerName_FormOfAddress { get; set; }

        public string CustomerName_Name { get; set; }

        public string CustomerName_NickName { get; set; }

        public string CustomerName_PostName { get; set; }

        public string CustomerName_SurNames { get; set; }

        public string CustomerNotes { get; set; }

        public string CustomerNumber { get; set; }

        public string CustomerOffice { get; set; }

        public string CustomerOrganization { get; set; }

        public string CustomerOrganizationPhone { get; set; }

        public string CustomerPager { get; set; }

        public string CustomerPartAddress_City { get; set; }

        public string CustomerPartAddress_Country { get; set; }

        public string CustomerPartAddress_State { get; set; }

        public string CustomerPartAddress_Street { get; set; }

        public string CustomerPartAddress_ZipCode { get; set; }

        public string CustomerPartPhone { get; set; }

        public string CustomerWorkAddress_City { get; set; }

        public string CustomerWorkAddress_Country { get; set; }

        public string CustomerWorkAddress_State { get; set; }

        public string CustomerWorkAddress_Street { get; set; }

        public string CustomerWorkAddress_ZipCode { get; set; }

        public string CustomerWorkFax { get; set; }

        public string CustomerWorkPhone { get; set; }

        public string CustomerWorkPhone2 { get; set; }

        public string CustomerWorkPlace { get; set; }

        /// <summary>
        /// The dealer block follows the customer block's ordering exactly, with DealerNumber read
        /// after DealerNotes.
        /// </summary>
        public string DealerDepartment { get; set; }

        public string DealerElectronicAddress1 { get; set; }

        public string DealerElectronicAddress2 { get; set; }

        public string DealerElectronicAddress3 { get; set; }

        public int OldDealerEmployeeNumber { get; set; }

        public string DealerExtension { get; set; }

        public string DealerMobile { get; set; }

        public string DealerName_FormOfAddress { get; set; }

        public string DealerName_Name { get; set; }

        public string DealerName_NickName { get; set; }

        public string DealerName_PostName { get; set; }

        public string DealerName_SurNames { get; set; }

        public string DealerNotes { get; set; }

        public string DealerNumber { get; set; }

        public string DealerOffice { get; set; }

        public string DealerOrganization { get; set; }

        public string DealerOrganizationPhone { get; set; }

        public string DealerPager { get; set; }

        public string DealerPartAddress_City { get; set; }

        public string DealerPartAddress_Country { get; set; }

        public string DealerPartAddress_State { get; set; }

        public string DealerPartAddress_Street { get; set; }

        public string DealerPartAddress_ZipCode { get; set; }

        public string DealerPartPhone { get; set; }

        public string DealerWorkAddress_City { get; set; }

        public string DealerWorkAddress_Country { get; set; }

        public string DealerWorkAddress_State { get; set; }

        public string DealerWorkAddress_Street { get; set; }

        public string DealerWorkAddress_ZipCode { get; set; }

        public string DealerWorkFax { get; set; }

        public string DealerWorkPhone { get; set; }

        public string DealerWorkPhone2 { get; set; }

        public string DealerWorkPlace { get; set; }

        /// <summary>
        /// FromVersion is the first of seven non-string values read between the dealer and
        /// responsible blocks: FromVersion, five IDs and ISLastVersion.
        /// </summary>
        public int FromVersion { get; set; }

        /// <summary>
        /// The five ID properties are read as consecutive integers in the order contact, customer,
        /// dealer, responsible, system.
        /// </summary>
        public int IDContact { get; set; }

        public int IDCustomer { get; set; }

        public int IDDealer { get; set; }

        public int IDResponsible { get; set; }

        public int IDSystem { get; set; }

        /// <summary>
        /// This is the only boolean in the section. It is read with ReadBoolean right after
        /// IDSystem and before the responsible block.
        /// </summary>
        public bool ISLastVersion { get; set; }

        /// <summary>
        /// As in the contact block, the responsible block starts with its number rather than
        /// placing it after the notes.
        /// </summary>
        public string ResponsibleNumber { get; set; }

        public string ResponsibleDepartment { get; set; }

        public string ResponsibleElectronicAddress1 { get; set; }

        public string ResponsibleElectronicAddress2 { get; set; }

        public string ResponsibleElectronicAddress3 { get; set; }

        /// <summary>
        /// Unlike OldContactEmployeeNumber, OldCustomerEmployeeNumber and OldDealerEmployeeNumber,
        /// this is a string and is read with ReadString. Switching it to int would change how many
        /// bytes are consumed and misalign every later field.
        /// </summary>
        public string OldResponsibleEmployeeNumber { get; set; }

        public string ResponsibleExtension { get; set; }

        public string ResponsibleMobile { get; set; }

        public string ResponsibleName_FormOfAddress { get; set; }

        public string ResponsibleName_Name { get; set; }

        public string ResponsibleName_NickName { get; set; }

        public string ResponsibleName_PostName { get; set; }

        public string ResponsibleName_SurNames { get; set; }

        public string ResponsibleNotes { get; set; }

        public string ResponsibleOffice { get; set; }

        public string ResponsibleOrganization { get; set; }

        public string ResponsibleOrganizationPhone { get; set; }

        public string ResponsiblePager { get; set; }

        public string ResponsiblePartAddress_City { get; set; }

        public string ResponsiblePartAddress_Country { get; set; }

        public string ResponsiblePartAddress_State { get; set; }

        public string ResponsiblePartAddress_Street { get; set; }

        public string ResponsiblePartAddress_ZipCode { get; set; }

        public string ResponsiblePartPhone { get; set; }

        public string ResponsibleWorkAddress_City { get; set; }

        public string ResponsibleWorkAddress_Country { get; set; }

        public string ResponsibleWorkAddress_State { get; set; }

        public string ResponsibleWorkAddress_Street { get; set; }

        public string ResponsibleWorkAddress_ZipCode { get; set; }

        public string ResponsibleWorkFax { get; set; }

        public string ResponsibleWorkPhone { get; set; }

        public string ResponsibleWorkPhone2 { get; set; }

        public string ResponsibleWorkPlace { get; set; }

        /// <summary>
        /// ToVersion is the last value in the section and the only integer read after the
        /// responsible block.
        /// </summary>
        public int ToVersion { get; set; }

        /// <summary>
        /// Fills every property from the reader in one forward pass, with no seeking and no
        /// per-field checks. A failure partway through leaves the earlier properties set and the
        /// later ones at their defaults.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base part must be consumed first, since the fields below begin where the base
            // data ends in the stream.
            base.Read(reader, version);

            // This guard is the only branch in the method. When it fails, all string properties
            // stay null, the integers 0 and ISLastVersion false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
            {
                // Returning here skips all 140 reads below, so a caller cannot tell a skipped
                // section from one whose stored values happen to equal the defaults.
                return;
            }

            // Contact block: 33 reads, all strings except the employee number, which is the sixth
            // read (after the number, the department and the three electronic addresses).
            ContactNumber = reader.ReadString();
            ContactDepartment = reader.ReadString();
            ContactElectronicAddress1 = reader.ReadString();
            ContactElectronicAddress2 = reader.ReadString();
            ContactElectronicAddress3 = reader.ReadString();
            // Reading this with ReadString instead would consume different data and shift every
            // following field. The same holds for each typed read below.
            OldContactEmployeeNumber = reader.ReadInteger();
            ContactExtension = reader.ReadString();
            ContactMobile = reader.ReadString();
            ContactName_FormOfAddress = reader.ReadString();
            ContactName_Name = reader.ReadString();
            ContactName_NickName = reader.ReadString();
            ContactName_PostName = reader.ReadString();
            ContactName_SurNames = reader.ReadString();
            ContactNotes = reader.ReadString();
            ContactOffice = reader.ReadString();
            ContactOrganization = reader.ReadString();
            ContactOrganizationPhone = reader.ReadString();
            ContactPager = reader.ReadString();
            ContactPartAddress_City = reader.ReadString();
            ContactPartAddress_Country = reader.ReadString();
            ContactPartAddress_State = reader.ReadString();
            ContactPartAddress_Street = reader.ReadString();
            ContactPartAddress_Zipcode = reader.ReadString();
            ContactPartPhone = reader.ReadString();
            ContactWorkAddress_City = reader.ReadString();
            ContactWorkAddress_Country = reader.ReadString();
            ContactWorkAddress_State = reader.ReadString();
            ContactWorkAddress_Street = reader.ReadString();
            ContactWorkAddress_ZipCode = reader.ReadString();
            ContactWorkFax = reader.ReadString();
            ContactWorkPhone = reader.ReadString();
            ContactWorkPhone2 = reader.ReadString();
            ContactWorkPlace = reader.ReadString();
            // Customer block: 33 reads. The employee number is the fifth read here, because this
            // block has no leading number.
            CustomerDepartment = reader.ReadString();
            CustomerElectronicAddress1 = reader.ReadString();
            CustomerElectronicAddress2 = reader.ReadString();
            CustomerElectronicAddress3 = reader.ReadString();
            OldCustomerEmployeeNumber = reader.ReadInteger();
            CustomerExtension = reader.ReadString();
            CustomerMobile = reader.ReadString();
            CustomerName_FormOfAddress = reader.ReadString();
            CustomerName_Name = reader.ReadString();
            CustomerName_NickName = reader.ReadString();
            CustomerName_PostName = reader.ReadString();
            CustomerName_SurNames = reader.ReadString();
            CustomerNotes = reader.ReadString();
            // CustomerNumber sits between CustomerNotes and CustomerOffice. Moving this line to
            // the top of the block, to match the contact order, would swap data between fields.
            CustomerNumber = reader.ReadString();
            CustomerOffice = reader.ReadString();
            CustomerOrganization = reader.ReadString();
            CustomerOrganizationPhone = reader.ReadString();
            CustomerPager = reader.ReadString();
            CustomerPartAddress_City = reader.ReadString();
            CustomerPartAddress_Country = reader.ReadString();
            CustomerPartAddress_State = reader.ReadString();
            CustomerPartAddress_Street = reader.ReadString();
            CustomerPartAddress_ZipCode = reader.ReadString();
            CustomerPartPhone = reader.ReadString();
            CustomerWorkAddress_City = reader.ReadString();
            CustomerWorkAddress_Country = reader.ReadString();
            CustomerWorkAddress_State = reader.ReadString();
            CustomerWorkAddress_Street = reader.ReadString();
            CustomerWorkAddress_ZipCode = reader.ReadString();
            CustomerWorkFax = reader.ReadString();
            CustomerWorkPhone = reader.ReadString();
            CustomerWorkPhone2 = reader.ReadString();
            CustomerWorkPlace = reader.ReadString();
            // Dealer block: 33 reads in the same order as the customer block, with the integer
            // employee number fifth and DealerNumber after DealerNotes.
            DealerDepartment = reader.ReadString();
            DealerElectronicAddress1 = reader.ReadString();
            DealerElectronicAddress2 = reader.ReadString();
            DealerElectronicAddress3 = reader.ReadString();
            OldDealerEmployeeNumber = reader.ReadInteger();
            DealerExtension = reader.ReadString();
            DealerMobile = reader.ReadString();
            DealerName_FormOfAddress = reader.ReadString();
            DealerName_Name = reader.ReadString();
            DealerName_NickName = reader.ReadString();
            DealerName_PostName = reader.ReadString();
            DealerName_SurNames = reader.ReadString();
            DealerNotes = reader.ReadString();
            DealerNumber = reader.ReadString();
            DealerOffice = reader.ReadString();
            DealerOrganization = reader.ReadString();
            DealerOrganizationPhone = reader.ReadString();
            DealerPager = reader.ReadString();
            DealerPartAddress_City = reader.ReadString();
            DealerPartAddress_Country = reader.ReadString();
            DealerPartAddress_State = reader.ReadString();
            DealerPartAddress_Street = reader.ReadString();
            DealerPartAddress_ZipCode = reader.ReadString();
            DealerPartPhone = reader.ReadString();
            DealerWorkAddress_City = reader.ReadString();
            DealerWorkAddress_Country = reader.ReadString();
            DealerWorkAddress_State = reader.ReadString();
            DealerWorkAddress_Street = reader.ReadString();
            DealerWorkAddress_ZipCode = reader.ReadString();
            DealerWorkFax = reader.ReadString();
            DealerWorkPhone = reader.ReadString();
            DealerWorkPhone2 = reader.ReadString();
            DealerWorkPlace = reader.ReadString();
            // Seven values follow in a row: six integers (FromVersion, then the IDs of contact,
            // customer, dealer, responsible and system), then one boolean.
            FromVersion = reader.ReadInteger();
            IDContact = reader.ReadInteger();
            IDCustomer = reader.ReadInteger();
            IDDealer = reader.ReadInteger();
            IDResponsible = reader.ReadInteger();
            IDSystem = reader.ReadInteger();
            // This is the single ReadBoolean call. Everything after it is a responsible string
            // until the final integer.
            ISLastVersion = reader.ReadBoolean();
            // Responsible block: 33 reads, all strings. That makes 32 strings per block for the
            // first three blocks and 33 here, for 129 strings in total.
            ResponsibleNumber = reader.ReadString();
            ResponsibleDepartment = reader.ReadString();
            ResponsibleElectronicAddress1 = reader.ReadString();
            ResponsibleElectronicAddress2 = reader.ReadString();
            ResponsibleElectronicAddress3 = reader.ReadString();
            // Read as a string, unlike the three integer employee numbers above. This matches the
            // property's declared type.
            OldResponsibleEmployeeNumber = reader.ReadString();
            ResponsibleExtension = reader.ReadString();
            ResponsibleMobile = reader.ReadString();
            ResponsibleName_FormOfAddress = reader.ReadString();
            ResponsibleName_Name = reader.ReadString();
            ResponsibleName_NickName = reader.ReadString();
            ResponsibleName_PostName = reader.ReadString();
            ResponsibleName_SurNames = reader.ReadString();
            ResponsibleNotes = reader.ReadString();
            ResponsibleOffice = reader.ReadString();
            ResponsibleOrganization = reader.ReadString();
            ResponsibleOrganizationPhone = reader.ReadString();
            ResponsiblePager = reader.ReadString();
            ResponsiblePartAddress_City = reader.ReadString();
            ResponsiblePartAddress_Country = reader.ReadString();
            ResponsiblePartAddress_State = reader.ReadString();
            ResponsiblePartAddress_Street = reader.ReadString();
            ResponsiblePartAddress_ZipCode = reader.ReadString();
            ResponsiblePartPhone = reader.ReadString();
            ResponsibleWorkAddress_City = reader.ReadString();
            ResponsibleWorkAddress_Country = reader.ReadString();
            ResponsibleWorkAddress_State = reader.ReadString();
            ResponsibleWorkAddress_Street = reader.ReadString();
            ResponsibleWorkAddress_ZipCode = reader.ReadString();
            ResponsibleWorkFax = reader.ReadString();
            ResponsibleWorkPhone = reader.ReadString();
            ResponsibleWorkPhone2 = reader.ReadString();
            ResponsibleWorkPlace = reader.ReadString();
            // The final integer closes the section. Any reads added to this layout would have to
            // go after it, or the 1.0 version passed to CanReadMoreFields would no longer describe
            // the layout.
            ToVersion = reader.ReadInteger();
        }
    }
}
