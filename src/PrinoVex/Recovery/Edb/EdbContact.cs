/*******************************************************************
 *  Project     : EDB Engine
 *  FileName    : EdbContact.cs
 *  Description : This class acts as the store for details  
 *                that stores the Item level data of the 
 *                Contact Folder.
 *******************************************************************/
using System;
using PrinoVex.Recovery.Edb;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace PrinoVex.Recovery.Edb
{
    /*******************************************************************
    *  Class      : EdbContact
    *  Description: This stores the details of a contact item
    *               inside the contact Folder in the EDB. 
    *******************************************************************/
    public class EdbContact
    {
        #region Global Variables

        /// <summary>
        /// Holds one contact item recovered from an EDB folder table and turns that item's tagged
        /// column values into typed properties. SetMessageTableFields or SetMessageTableFields_2010
        /// walks a dictionary that maps each column tag to a value list. It cleans each first value
        /// with Validate and switches on the tag, and some branches depend on the shared
        /// EdbFileHeader.m_intPageSize and EdbEngine.isPublicFolderScan. Body columns are decoded
        /// through EdbHelper, and attachments are loaded through EdbAttachment in the same pass.
        /// AddItemToGlobalHash then adds a summary row to the per-folder DataTable in
        /// EdbFolder.hshFidDatatableMap, so it must run after strFolderId and the other fields are
        /// filled.
        /// </summary>
        internal static Hashtable m_hshContactMap = new Hashtable();
        /// <summary>
        /// Null until an N67b3 column yields attachment ids. It is then sized to the id count and
        /// filled slot by slot from EdbAttachment.GetAttachment. Array slots default to null, so if
        /// the loop stops partway, the remaining slots stay null.
        /// </summary>
        public EdbAttachment[] objContactAttachment;

        private string m_strContactAccount;                     //Account of the contact
        private DateTime m_Birthday;                            //Birthday of the contact
        private string m_strBillingInformation;                 //Billing details of the contact
        private string m_strBusinessFaxNumber;                 //Business fax number of the contact
        private string m_strChildren;                           //Children details of the contact
        private string m_strLanguage;                           //Language details of the contact
        private string m_strGender;                             //Gender of the contact
        private string m_strCategories;                         //Some category says Red/Blue etc. 
        private string m_strComputerNetworkName;                //Computer Network details associated with the contact
        private string m_strCompanies;                          //Company name of the contact
        private string m_strFileAs;                             //Useful in contact display screen.
        private string m_strLocation;                           //Location
        private string m_strMileage;                            //Mileage
        private string m_strCallbackTelephoneNumber;            //Callback telephone number
        private string m_strPrimaryTelephoneNumber;             //Primary telephone number
        private string m_strMobileTelephoneNumber;              //Mobile number
        private string m_strOrganizationalIDNumber;             //Organizational ID Number
        private string m_strRadioTelephoneNumber;               //Radio telephone
        private string m_strRTFBody;                            //RTF main body
        private string m_strFolderId;                           //FolderID associated with the item.
        private string m_strHtmlBody;                           //HTML main body
        /// <summary>
        /// Raw bytes decoded from the hex text of the N1013 column. The same bytes are then decoded
        /// again into strHtmlBody, so the two fields hold one body in two forms.
        /// </summary>
        private byte[] m_btContactBody;
        private int m_iImportance;                              //Importance
        private int m_intInternetCodePageID;                    //The character set of different languages.
        private string m_strContactId;                          //Primary key of the item.
        private string m_strMessageClass;                       //Message class of the item.
        private string m_strTitle;                              //Title of the item.
        private string m_strSuffix;                             //Contact Suffix.
        private string m_strDisplayName;                        //DisplayName for the contact.
        private string m_strReferredBy;                         //Contact Referred By.
        private string m_strSpouseName;                         //Contact Spouse Name.
        private string m_strFullName;                           //FullName
        private string m_strFirstName;                          //Firstname
        private string m_strMiddleName;                         //MiddleName
        private string m_strNickName;                           //NickName
        private string m_strLastName;                           //LastName
        private string m_strUser1;                              //User1
        private string m_strUser2;                              //User2
        private string m_strUser3;                              //User3
        private string m_strUser4;                              //User4
        private string m_strPersonalHomePage;                   //PersonalHomePage
        private string m_strCompanyPhone;                       //CompanyPhone
        private string m_strBusinessPhone;                      //BusinessPhone
        private string m_strBusinessPhone2;                     //BusinessPhone2                                                                
        private string m_strHomePhone;                          //HomePhone
        private string m_strHomePhone2;                         //HomePhone2
        private string m_strHomeAddressStreet;                  //HomeAddressStreet
        private string m_strHomeAddressCity;                    //HomeAddressCity
        private string m_strHomeAddressCountry;                 //HomeAddressCountry
        private string m_strHomeAddressPostalCode;              //HomeAddressPostalCode
        private string m_strHomeAddressState;                   //HomeAddressState
        private string m_strHomeAddress;                        //HomeAddress
        private string m_strOtherAddressCity;                   //OtherAddressCity
        private string m_strOtherAddressCountry;                //OtherAddressCountry
        private string m_strOtherAddressPostalCode;             //OtherAddressPostalCode
        private string m_strOtherAddressState;                  //OtherAddressState
        private string m_strContacts;                           //Contacts
        private string m_strOtherAddressStreet;                 //OtherAddressStreet
        private string m_strBody;                               //Body
        private string m_strCountryOrRegion;                    //CountryOrRegion
        private string m_strBusinessAddressCountry;             //BusinessAddressCountry
        private string m_strBusinessAddressPostOfficeBox;       //BusinessAddressPostOfficeBox
        private string m_strBusinessAddressCity;                //BusinessAddressCity
        private string m_strBusinessAddressPostalCode;          //BusinessAddressPostalCode
        private string m_strBusinessAddressState;               //BusinessAddressState
        private string m_strBusinessAddressStreet;              //BusinessAddressStreet
        private string m_strDepartment;                         //Department
        private string m_strOffice;                             //Office
        private string m_strProfession;                         //Profession
        private string m_strJobTitle;                           //JobTitle
        private string m_strAssistantName;                      //AssistantName
        private string m_strAssistantPhone;                     //AssistantPhone
        private string m_strManagerName;                        //ManagerName
        private string m_strPager;                              //Pager
        private string m_strCarPhoneNumber;                     //CarPhoneNumber
        private string m_strOtherPhoneNumber;                   //OtherPhoneNumber
        private string m_strISDN;                               //ISDN
        private string m_strIFBR;                               //IFBR
        private string m_strHomeFax;                            //HomeFax
        private string m_strTelexNumber;                        //TelexNumber
        private string m_strBusinessAddress;                    //BusinessAddress
        private string m_strOtherFax;                           //OtherFax
        private string m_strWebPageAddress1;                    //WebPageAddress1
        private string m_strEmail1Address;                      //Email1Address
        private string m_strEmail2Address;                      //Email2Address
        private string m_strEmail3Address;                      //Email3Address
        private string m_strEmailAddress2DisplayAs;             //EmailAddress2DisplayAs
        private string m_strEmailAddress3DisplayAs;             //EmailAddress3DisplayAs
        private string m_strType;                               //Type
        private string m_strDate;                               //Date
        private string m_strAnniversaryDate;                    //AnniversaryDate
        private string m_strIMAddress;                          //IMAddress
        private string m_strHobby;                              //Hobby
        
        private string m_strTTYTDDTelephoneNumber;              //TTYTDDTelephoneNumber
        private string m_strZIPorPostalCode;                    //ZIPorPostalCode

        #endregion

        #region Global Properties
        /*******************************************************************
         *  Description: Sets the contact Folder account.
         *******************************************************************/

        public string ContactAccount
        {
            // Filled from tag S3a00 by both fill methods. It is null until then, because the
            // constructor does not initialise it.
            get { return this.m_strContactAccount; }
            // The internal setter lets only code inside this assembly change the value; outside
            // code can read it but not set it. Most properties below follow the same pattern.
            internal set { this.m_strContactAccount = value; }
        }

        /*******************************************************************
         *  Description: Sets the Birthday of the contact.
         *******************************************************************/

        public DateTime Birthday
        {
            // Set from FILETIME values. T3a42 sets it in both fill methods, and T3008 sets it in
            // SetMessageTableFields only when the page size is EXCHANGE2003. If neither parses, it
            // keeps default(DateTime), which is DateTime.MinValue, because the constructor leaves
            // it alone.
            get { return this.m_Birthday; }
            internal set { this.m_Birthday = value; }
        }

        /*******************************************************************
         *  Description: Sets the Billing Information of the contact.
         *******************************************************************/

        public string BillingInformation
        {
            // Set by S808b or S800b in SetMessageTableFields and by S8006 in
            // SetMessageTableFields_2010. When both S808b and S800b are present, the one
            // enumerated last remains.
            get { return this.m_strBillingInformation; }
            internal set { this.m_strBillingInformation = value; }
        }

        /*******************************************************************
         *  Description: Business Fax number of the contact.
         *******************************************************************/   

        public string BusinessFaxNumber
        {
            // Taken from S3a24 in both fill methods. No cleaning is applied beyond the NUL, CR and
            // LF removal done by Validate.
            get { return this.m_strBusinessFaxNumber; }
            internal set { this.m_strBusinessFaxNumber = value; }
        }

        /*******************************************************************
         *  Description: Children names of the contact.
         *******************************************************************/   

        public string Children
        {
            // Holds the MS3a58 value. When that value starts with length bytes followed by a 0x1A
            // byte, the fill methods rewrite it into a comma-separated list; see the MS3a58 case
            // for a worked example.
            get { return this.m_strChildren; }
            internal set { this.m_strChildren = value; }
        }

        /*******************************************************************
         *  Description: Language Name.
         *******************************************************************/   

        public string Language
        {
            // Only SetMessageTableFields_2010 fills this, from S3a0c. After SetMessageTableFields
            // alone it stays null.
            get { return this.m_strLanguage; }
            internal set { this.m_strLanguage = value; }
        }

        /*******************************************************************
         *  Description: Gender of the contact.
         *******************************************************************/   

        public string Gender
        {
            // Read from I3a4d as the text form of the stored value. It is not converted to a
            // number or an enum, so callers get whatever the column text was.
            get { return this.m_strGender; }
            internal set { this.m_strGender = value; }
        }

        /*******************************************************************
         *  Description: Categories of the contact like Red/Blue etc
         *******************************************************************/

        public string Categories
        {
            get { return this.m_strCategories; }
            internal set { this.m_strCategories = value; }
        }

        /*******************************************************************
         *  Description: Computer Name associated with the contact.
         *******************************************************************/   

        public string ComputerNetworkName
        {
            // Taken from S3a49 in both fill methods.
            get { return this.m_strComputerNetworkName; }
            internal set { this.m_strComputerNetworkName = value; }
        }

        /*******************************************************************
         *  Description: Company Name associated with the contact
         *******************************************************************/   

        public string Companies
        {
            // Filled from S3a16 with every '<', ';' and '?' removed. It is null rather than empty
            // when no S3a16 value exists, because the constructor skips it. SetDatatableValues
            // copies it unchanged into the Company column.
            get { return this.m_strCompanies; }
            internal set { this.m_strCompanies = value; }
        }

        /*******************************************************************
         *  Description: FileAs name.
         *******************************************************************/

        public string FileAs
        {
            // Set from S70 by SetMessageTableFields and from S3001 by SetMessageTableFields_2010.
            // It is null until either tag appears.
            get { return this.m_strFileAs; }
            internal set { this.m_strFileAs = value; }
        }

        /*******************************************************************
         *  Description: Location of the contact.
         *******************************************************************/

        public string Location
        {
            // Taken from S3a0d in both fill methods.
            get { return this.m_strLocation; }
            internal set { this.m_strLocation = value; }
        }

        /*******************************************************************
         *  Description: Mileage of the contact.
         *******************************************************************/

        public string Mileage
        {
            // Only SetMessageTableFields fills this, from S814a or S8125. When both are present,
            // the later-enumerated tag remains.
            get { return this.m_strMileage; }
            internal set { this.m_strMileage = value; }
        }

        /*******************************************************************
         *  Description: Sets callback telephone number.
         *******************************************************************/

        public string CallbackTelephoneNumber
        {
            // Only SetMessageTableFields_2010 fills this, from S3a02.
            get { return this.m_strCallbackTelephoneNumber; }
            internal set { this.m_strCallbackTelephoneNumber = value; }
        }
        
        /*******************************************************************
         *  Description: Sets Primary Telephone number.
         *******************************************************************/

        public string PrimaryTelephoneNumber
        {
            // Taken from S3a1a in both fill methods.
            get { return this.m_strPrimaryTelephoneNumber; }
            internal set { this.m_strPrimaryTelephoneNumber = value; }
        }

        /*******************************************************************
         *  Description: Sets Mobile Telephone number.
         *******************************************************************/

        public string MobileTelephoneNumber
        {
            // Taken from S3a1c in both fill methods.
            get { return this.m_strMobileTelephoneNumber; }
            internal set { this.m_strMobileTelephoneNumber = value; }
        }

        /// <summary>
        /// Only SetMessageTableFields_2010 fills this, from S3a10. It is null otherwise, because
        /// the constructor does not set it.
        /// </summary>
        public string OrganizationalIDNumber
        {
            get { return this.m_strOrganizationalIDNumber; }
            internal set { this.m_strOrganizationalIDNumber = value; }
        }

        /*******************************************************************
         *  Description: Sets Radio telephone number.
         *******************************************************************/

        public string RadioTelephoneNumber
        {
            // Taken from S3a1d in both fill methods.
            get { return this.m_strRadioTelephoneNumber; }
            internal set { this.m_strRadioTelephoneNumber = value; }
        }

        /*******************************************************************
         *  Description: Sets RTF body of the contact folder.
         *******************************************************************/   

        public string strRTFBody
        {
            // Uncompressed text from the N1009 column, stored only when
            // EdbHelper.LzfuDecoderVersion2 reports success. Unlike most properties, its setter is
            // public, so code outside the assembly may overwrite it.
            get { return this.m_strRTFBody; }
            set { this.m_strRTFBody = value; }
        }

        /*******************************************************************
         *  Description: Sets Folder ID.
         *******************************************************************/

        public string strFolderId
        {
            // Set from Q6748 as text. AddItemToGlobalHash uses it both as the key into
            // EdbFolder.hshFidDatatableMap and as the Folder Id column, so it must be filled
            // before that call.
            get { return this.m_strFolderId; }
            internal set { this.m_strFolderId = value; }
        }

        /// <summary>
        /// Body text with a public setter. N1013 and N827b supply hex that is decoded with the
        /// encoding chosen by EdbHelper.GetCodePageEncoding, and S1000 supplies plain text.
        /// Whichever of the three the loop meets last remains.
        /// </summary>
        public string strHtmlBody
        {
            get { return this.m_strHtmlBody; }
            set { this.m_strHtmlBody = value; }
        }

        /// <summary>
        /// Bytes of the N1013 body, kept alongside the decoded strHtmlBody. Its setter is also
        /// public.
        /// </summary>
        public Byte[] btContactBody
        {
            get { return this.m_btContactBody; }
            set { this.m_btContactBody = value; }
        }
        /*******************************************************************
         *  Description: importance of the contact.
         *******************************************************************/

        public int Importance
        {
            // Starts as EnumMsgImportance.IMPORTANCE_NORMAL cast to int. The fill methods replace
            // it with the parsed L26 value plus one, so a stored 1 becomes 2.
            get { return this.m_iImportance; }
            set { this.m_iImportance = value; }
        }

        /*******************************************************************
         *  Description: InternetCodePageID of the contact
         *******************************************************************/   
   
        public int InternetCodePageID
        {
            // Parsed from L3fde, and only by SetMessageTableFields; otherwise it stays -1 from the
            // constructor. The body decoding does not read this property; it passes the whole
            // column dictionary to EdbHelper.GetCodePageEncoding instead.
            get { return this.m_intInternetCodePageID; }
            internal set { this.m_intInternetCodePageID = value; }
        }

        /*******************************************************************
         *  Description: Contact ID of the contact.
         *******************************************************************/

        public string strContactId
        {
            // Set from N67b0 in both fill methods and written to the Id column of the folder
            // table.
            get { return this.m_strContactId; }
            internal set { this.m_strContactId = value; }
        }

        /*******************************************************************
         *  Description: Message class of the contact.
         *******************************************************************/

        public string strMessageClass
        {
            get { return this.m_strMessageClass; }
            internal set { this.m_strMessageClass = value; }
        }

        /*******************************************************************
         *  Description: Title name of the contact.
         *******************************************************************/

        public string Title
        {
            // Taken from S3a45 in both fill methods.
            get { return this.m_strTitle; }
            internal set { this.m_strTitle = value; }
        }

  
        
        /*******************************************************************
         *  Description: Suffix for the contact item.
         *******************************************************************/

        public string Suffix
        {
            // Taken from S3a05 in both fill methods.
            get { return this.m_strSuffix; }
            internal set { this.m_strSuffix = value; }
        }

        /*******************************************************************
         *  Description: Displayname of the contact.
         *******************************************************************/

        public string strDisplayName
        {
            // Set from Se1d in both methods and also from S802b in SetMessageTableFields_2010. It
            // feeds the Display Name column of the folder table.
            get { return this.m_strDisplayName; }
            internal set { this.m_strDisplayName = value; }
        }

        /*******************************************************************
         *  Description: Refered By name of the contact
         *******************************************************************/   

        public string ReferredBy
        {
            // Only SetMessageTableFields_2010 fills this, from S3a47.
            get { return this.m_strReferredBy; }
            internal set { this.m_strReferredBy = value; }
        }

        /*******************************************************************
         *  Description: Spouse name of the contact.
         *******************************************************************/

        public string strSpouseName
        {
            // Taken from S3a48 in both fill methods.
            get { return this.m_strSpouseName; }
            internal set { this.m_strSpouseName = value; }
        }

        /*******************************************************************
         *  Description: FullName of the contact.
         *******************************************************************/

        public string FullName
        {
            // Set from S81c5 by SetMessageTableFields and from S80f9 by
            // SetMessageTableFields_2010. It stays null until one of them appears.
            get { return this.m_strFullName; }
            internal set { this.m_strFullName = value; }
        }

        /*******************************************************************
         *  Description: FirstName of the contact.
         *******************************************************************/

        public string FirstName
        {
            // Filled from S3a06 or S8091 with '<', ';' and '?' stripped. When both tags are
            // present, the later-enumerated one remains. It feeds the First Name column.
            get { return this.m_strFirstName; }
            internal set { this.m_strFirstName = value; }
        }

        /*******************************************************************
         *  Description: MiddleName of the contact.
         *******************************************************************/

        public string strMiddleName
        {
            // Filled from S3a44 with '<', ';' and '?' stripped, and fed into the Middle Name
            // column.
            get { return this.m_strMiddleName; }
            internal set { this.m_strMiddleName = value; }
        }

        /*******************************************************************
         *  Description: NickName of the contact.
         *******************************************************************/   

        public string strNickName
        {
            // Taken from S3a4f in both fill methods.
            get { return this.m_strNickName; }
            internal set { this.m_strNickName = value; }
        }

        /*******************************************************************
         *  Description: LastName of the contact.
         *******************************************************************/

        public string strLastName
        {
            // Filled from S3a11 with '<', ';' and '?' stripped, and fed into the Last Name column.
            get { return this.m_strLastName; }
            internal set { this.m_strLastName = value; }
        }

        /*******************************************************************
         *  Description: User1.
         *******************************************************************/
        public string User1
        {
            get { return this.m_strUser1; }
            internal set { this.m_strUser1 = value; }
        }

        /*******************************************************************
         *  Description: User2.
         *******************************************************************/      

        public string User2
        {
            get { return this.m_strUser2; }
            internal set { this.m_strUser2 = value; }
        }

        /*******************************************************************
         *  Description: User3.
         *******************************************************************/

        public string User3
        {
            get { return this.m_strUser3; }
            internal set { this.m_strUser3 = value; }
        }

        /*******************************************************************
         *  Description: User4.
         *******************************************************************/

        public string User4
        {
            get { return this.m_strUser4; }
            internal set { this.m_strUser4 = value; }
        }

        /*******************************************************************
         *  Description: PersonalHomePage of the contact.
         *******************************************************************/   

        public string PersonalHomePage
        {
            // Taken from S3a50 in both fill methods.
            get { return this.m_strPersonalHomePage; }
            internal set { this.m_strPersonalHomePage = value; }
        }

        /*******************************************************************
         *  Description: CompanyPhone number of the contact.
         *******************************************************************/   

        public string strCompanyPhone
        {
            // Taken from S3a57 in both fill methods.
            get { return this.m_strCompanyPhone; }
            internal set { this.m_strCompanyPhone = value; }
        }

        /*******************************************************************
         *  Description: BusinessPhone Number of the contact.
         *******************************************************************/   

        public string strBusinessPhone
        {
            // Taken from S3a08 in both fill methods.
            get { return this.m_strBusinessPhone; }
            internal set { this.m_strBusinessPhone = value; }
        }

        /*******************************************************************
         *  Description: BusinessPhone2 number of the contact.
         *******************************************************************/   

        public string strBusinessPhone2
        {
            // Taken from S3a1b in both fill methods.
            get { return this.m_strBusinessPhone2; }
            internal set { this.m_strBusinessPhone2 = value; }
        }

        /*******************************************************************
         *  Description: HomePhone number of the contact.
         *******************************************************************/

        public string strHomePhone
        {
            // Taken from S3a09 in both fill methods.
            get { return this.m_strHomePhone; }
            internal set { this.m_strHomePhone = value; }
        }

        /*******************************************************************
         *  Description: HomePhone2 number of the contact.
         *******************************************************************/   

        public string strHomePhone2
        {
            // Taken from S3a2f in both fill methods.
            get { return this.m_strHomePhone2; }
            internal set { this.m_strHomePhone2 = value; }
        }

        /*******************************************************************
         *  Description: HomeAddressStreet info of the contact.
         *******************************************************************/   

        public string strHomeAddressStreet
        {
            // Taken from S3a5d in both fill methods.
            get { return this.m_strHomeAddressStreet; }
            internal set { this.m_strHomeAddressStreet = value; }
        }

        /*******************************************************************
         *  Description: Home AddressCity of the contact.
         *******************************************************************/

        public string strHomeAddressCity
        {
            // Taken from S3a59 in both fill methods.
            get { return this.m_strHomeAddressCity; }
            internal set { this.m_strHomeAddressCity = value; }
        }

        /*******************************************************************
         *  Description: Home AddressCountry of the contact.
         *******************************************************************/   
   
        public string strHomeAddressCountry
        {
            // Taken from S3a5a in both fill methods.
            get { return this.m_strHomeAddressCountry; }
            internal set { this.m_strHomeAddressCountry = value; }
        }

        /*******************************************************************
         *  Description: HomeAddressPostalCode of the contact.
         *******************************************************************/   

        public string HomeAddressPostalCode
        {
            // Taken from S3a5b in both fill methods. It is separate from ZIPorPostalCode and the
            // business and other postal codes.
            get { return this.m_strHomeAddressPostalCode; }
            internal set { this.m_strHomeAddressPostalCode = value; }
        }

        /*******************************************************************
         *  Description: HomeAddressState of the user.
         *******************************************************************/   

        public string strHomeAddressState
        {
            // Taken from S3a5c in both fill methods.
            get { return this.m_strHomeAddressState; }
            internal set { this.m_strHomeAddressState = value; }
        }

        /*******************************************************************
         *  Description: HomeAddress of the contact.
         *******************************************************************/   

        public string strHomeAddress
        {
            // The source depends on the method and the shared settings. SetMessageTableFields
            // reads S8095 for EXCHANGE2003 pages and S800f for EXCHANGE2007 pages outside a public
            // folder scan. SetMessageTableFields_2010 always reads S800a, and reads S8013 only
            // during a public folder scan.
            get { return this.m_strHomeAddress; }
            internal set { this.m_strHomeAddress = value; }
        }

        /*******************************************************************
         *  Description: OtherAddressCity of the contact.
         *******************************************************************/

        public string strOtherAddressCity
        {
            // Taken from S3a5f in both fill methods.
            get { return this.m_strOtherAddressCity; }
            internal set { this.m_strOtherAddressCity = value; }
        }

        /*******************************************************************
         *  Description: OtherAddressCountry of the contact.
         *******************************************************************/   

        public string strOtherAddressCountry
        {
            // Taken from S3a60 in both fill methods.
            get { return this.m_strOtherAddressCountry; }
            internal set { this.m_strOtherAddressCountry = value; }
        }

        /*******************************************************************
         *  Description: OtherAddressPostalCode of the contact.
         *******************************************************************/

        public string OtherAddressPostalCode
        {
            // Taken from S3a61 in both fill methods.
            get { return this.m_strOtherAddressPostalCode; }
            internal set { this.m_strOtherAddressPostalCode = value; }
        }

        /*******************************************************************
         *  Description: OtherAddressState of the contact.
         *******************************************************************/   

        public string strOtherAddressState
        {
            // Taken from S3a62 in both fill methods.
            get { return this.m_strOtherAddressState; }
            internal set { this.m_strOtherAddressState = value; }
        }

        /*******************************************************************
         *  Description: Contacts of the user.
         *******************************************************************/

        public string Contacts
        {
            get { return this.m_strContacts; }
            internal set { this.m_strContacts = value; }
        }

        /*******************************************************************
         *  Description: OtherAddressStreet of the contact.
         *******************************************************************/

        public string strOtherAddressStreet
        {
            // Taken from S3a63 in both fill methods.
            get { return this.m_strOtherAddressStreet; }
            internal set { this.m_strOtherAddressStreet = value; }
        }

        /*******************************************************************
         *  Description: Body of the contact
         *******************************************************************/

        public string strBody
        {
            get { return this.m_strBody; }
            internal set { this.m_strBody = value; }
        }

        /*******************************************************************
         *  Description: Country name of the contact.
         *******************************************************************/

        public string CountryOrRegion
        {
            // Set from S3a26 in both methods. The same case copies that value into
            // BusinessAddressCountry as well.
            get { return this.m_strCountryOrRegion; }
            internal set { this.m_strCountryOrRegion = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddressCountry name of the contact.
         *******************************************************************/   

        public string BusinessAddressCountry
        {
            // Several tags write here: S8043, S808d, S804B and S3a26 in SetMessageTableFields, and
            // S3a26, S80c7, S80df and S815c in SetMessageTableFields_2010. The final value is
            // whichever of them the loop reaches last.
            get { return this.m_strBusinessAddressCountry; }
            internal set { this.m_strBusinessAddressCountry = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddressPostOfficeBox of the contact.
         *******************************************************************/   

        public string BusinessAddressPostOfficeBox
        {
            // Set from S3a2b by SetMessageTableFields and from S80ca or S815b by
            // SetMessageTableFields_2010. For EXCHANGE2007 pages, SetMessageTableFields also falls
            // back after the loop to S80c7, or to S80e2 in a public folder scan, when this is
            // still null or empty. The constructor leaves it null.
            get { return this.m_strBusinessAddressPostOfficeBox; }
            internal set { this.m_strBusinessAddressPostOfficeBox = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddressCity of the contact.
         *******************************************************************/   

        public string strBusinessAddressCity
        {
            // SetMessageTableFields writes this from S80c0, S3a27, S8044, S8097 and S804C, and
            // uses S80db as an empty-value fallback in an EXCHANGE2007 public folder scan.
            // SetMessageTableFields_2010 uses S811d, S80c6, S80de and S8159.
            get { return this.m_strBusinessAddressCity; }
            internal set { this.m_strBusinessAddressCity = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddressPostalCode of the contact.
         *******************************************************************/

        public string BusinessAddressPostalCode
        {
            // Comes from S8046, S3a2a or S804D in SetMessageTableFields. For EXCHANGE2007 pages,
            // that method falls back to S80c6, or to S80e1 in a public folder scan, when the value
            // is still empty after the loop. SetMessageTableFields_2010 reads only S3a2a.
            get { return this.m_strBusinessAddressPostalCode; }
            internal set { this.m_strBusinessAddressPostalCode = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddressState of the contact.
         *******************************************************************/

        public string strBusinessAddressState
        {
            // SetMessageTableFields always uses S816e, S8045, S80a5 and S804E. It uses S3a28 only
            // for EXCHANGE2007 pages outside a public folder scan, S802a only for other page
            // sizes, and S80cd or S80e8 as empty-value fallbacks. SetMessageTableFields_2010 uses
            // S8121, S80c9, S80e1 and S815a.
            get { return this.m_strBusinessAddressState; }
            internal set { this.m_strBusinessAddressState = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddressStreet of the contact.
         *******************************************************************/   

        public string strBusinessAddressStreet
        {
            // Comes from S80a6 or S804F in SetMessageTableFields and from S8122, S80c5, S80e2 or
            // S8158 in SetMessageTableFields_2010. The later-enumerated tag remains.
            get { return this.m_strBusinessAddressStreet; }
            internal set { this.m_strBusinessAddressStreet = value; }
        }

        /*******************************************************************
         *  Description: Department of the contact.
         *******************************************************************/   

        public string strDepartment
        {
            // Taken from S3a18 in both fill methods.
            get { return this.m_strDepartment; }
            internal set { this.m_strDepartment = value; }
        }

        /*******************************************************************
         *  Description: Office of the contact.
         *******************************************************************/

        public string strOffice
        {
            // Taken from S3a19 in both fill methods.
            get { return this.m_strOffice; }
            internal set { this.m_strOffice = value; }
        }

        /*******************************************************************
         *  Description: Profession of the contact.
         *******************************************************************/

        public string strProfession
        {
            // Taken from S3a46 in both fill methods and written to the Profession column.
            get { return this.m_strProfession; }
            internal set { this.m_strProfession = value; }
        }


        /*******************************************************************
         *  Description: JobTitle of the contact.
         *******************************************************************/

        public string strJobTitle
        {
            // Taken from S3a17 in both fill methods.
            get { return this.m_strJobTitle; }
            internal set { this.m_strJobTitle = value; }
        }

        /*******************************************************************
         *  Description: AssistantName of the contact.
         *******************************************************************/

        public string strAssistantName
        {
            // Taken from S3a30 in both fill methods.
            get { return this.m_strAssistantName; }
            internal set { this.m_strAssistantName = value; }
        }

        /*******************************************************************
         *  Description: AssistantPhone number of the contact.
         *******************************************************************/

        public string strAssistantPhone
        {
            // Taken from S3a2e in both fill methods.
            get { return this.m_strAssistantPhone; }
            internal set { this.m_strAssistantPhone = value; }
        }

        /*******************************************************************
         *  Description: ManagerName of the contact.
         *******************************************************************/

        public string strManagerName
        {
            // Taken from S3a4e in both fill methods.
            get { return this.m_strManagerName; }
            internal set { this.m_strManagerName = value; }
        }

        /*******************************************************************
         *  Description: Pager number of the contact.
         *******************************************************************/

        public string strPager
        {
            // Taken from S3a21 in both fill methods.
            get { return this.m_strPager; }
            internal set { this.m_strPager = value; }
        }

        /*******************************************************************
         *  Description: CarPhoneNumber of the contact.
         *******************************************************************/

        public string strCarPhoneNumber
        {
            // Taken from S3a1e in both fill methods.
            get { return this.m_strCarPhoneNumber; }
            internal set { this.m_strCarPhoneNumber = value; }
        }

        /*******************************************************************
         *  Description: OtherPhoneNumber of the contact.
         *******************************************************************/

        public string strOtherPhoneNumber
        {
            // Taken from S3a1f in both fill methods.
            get { return this.m_strOtherPhoneNumber; }
            internal set { this.m_strOtherPhoneNumber = value; }
        }

        /*******************************************************************
         *  Description: ISDN of the contact.
         *******************************************************************/

        public string strISDN
        {
            // Taken from S3a2d in both fill methods.
            get { return this.m_strISDN; }
            internal set { this.m_strISDN = value; }
        }

        /*******************************************************************
         *  Description: IFBR of the contact.
         *******************************************************************/

        public string strIFBR
        {
            // Taken from S8106 in both fill methods.
            get { return this.m_strIFBR; }
            internal set { this.m_strIFBR = value; }
        }

        /*******************************************************************
         *  Description: HomeFax of the contact.
         *******************************************************************/

        public string strHomeFax
        {
            // Taken from S3a25 in both fill methods.
            get { return this.m_strHomeFax; }
            internal set { this.m_strHomeFax = value; }
        }

        /*******************************************************************
         *  Description: TelexNumber of the contact.
         *******************************************************************/

        public string TelexNumber
        {
            // Only SetMessageTableFields_2010 fills this, from S3a2c. It is null otherwise.
            get { return this.m_strTelexNumber; }
            internal set { this.m_strTelexNumber = value; }
        }

        /*******************************************************************
         *  Description: BusinessAddress of the contact.
         *******************************************************************/   

        public string strBusinessAddress
        {
            // Only SetMessageTableFields fills this: always from S800d, and from S8029 only for
            // EXCHANGE2007 pages in a public folder scan.
            get { return this.m_strBusinessAddress; }
            internal set { this.m_strBusinessAddress = value; }
        }

        /*******************************************************************
         *  Description: OtherFax of the contact.
         *******************************************************************/

        public string strOtherFax
        {
            // Taken from S3a23 in both fill methods.
            get { return this.m_strOtherFax; }
            internal set { this.m_strOtherFax = value; }
        }

        /*******************************************************************
         *  Description: WebPageAddress1 of the contact.
         *******************************************************************/

        public string strWebPageAddress1
        {
            // Taken from S3a51 in both fill methods.
            get { return this.m_strWebPageAddress1; }
            internal set { this.m_strWebPageAddress1 = value; }
        }

        /*******************************************************************
         *  Description: Email1Address of the contact.
         *******************************************************************/

        public string Email1Address
        {
            // Starts as an empty string and can be written by many tags. In SetMessageTableFields,
            // most of those tags only replace a value that lacks '@', and S801f is applied again
            // after the loop so it takes precedence. In SetMessageTableFields_2010, most email
            // tags overwrite it directly. It feeds the Email Address 1 column.
            get { return this.m_strEmail1Address; }
            internal set { this.m_strEmail1Address = value; }
        }

        /*******************************************************************
         *  Description: Email2Address of the contact.
         *******************************************************************/

        public string Email2Address
        {
            // In SetMessageTableFields, the tags S8014, S8011, S81b3, S81b5, S81b6, S81b7 and
            // S802d only replace a value lacking '@'. SetMessageTableFields_2010 writes S800f,
            // S8024, S800c and S81b6 unconditionally. It writes S801b only when that tag's text
            // contains '@', and S8018 only into an empty field.
            get { return this.m_strEmail2Address; }
            internal set { this.m_strEmail2Address = value; }
        }

        /*******************************************************************
         *  Description: Email3Address of the contact.
         *******************************************************************/

        public string Email3Address
        {
            // Guarded the same way as Email2Address: S8015, S81ba, S81bb, S81bc, S8012 and S802e
            // in SetMessageTableFields. In SetMessageTableFields_2010, S8010, S8025 and S81bb
            // overwrite it, and S8019 fills it only when empty.
            get { return this.m_strEmail3Address; }
            internal set { this.m_strEmail3Address = value; }
        }

        /*******************************************************************
         *  Description: EmailAddress2DisplayAs of the contact.
         *******************************************************************/   

        public string strEmailAddress2DisplayAs
        {
            // Taken from S81b4 in both fill methods.
            get { return this.m_strEmailAddress2DisplayAs; }
            internal set { this.m_strEmailAddress2DisplayAs = value; }
        }

        /*******************************************************************
         *  Description: EmailAddress3DisplayAs of the contact.
         *******************************************************************/

        public string strEmailAddress3DisplayAs
        {
            // Taken from S81b9 in both fill methods.
            get { return this.m_strEmailAddress3DisplayAs; }
            internal set { this.m_strEmailAddress3DisplayAs = value; }
        }

        /*******************************************************************
         *  Description: Type of the contact( IPM.Contact0 ).
         *******************************************************************/

        public string strType
        {
            // Text of the S1a column in both methods, written to the Type column of the folder
            // table.
            get { return this.m_strType; }
            internal set { this.m_strType = value; }
        }


        /*******************************************************************
         *  Description: Date of the contact.
         *******************************************************************/

        public string strDate
        {
            // Local-time text built from the T39 FILETIME and formatted with the current culture
            // by DateTime.ToString. It stays empty when T39 is missing or fails to convert.
            get { return this.m_strDate; }
            internal set { this.m_strDate = value; }
        }

        /*******************************************************************
         *  Description: AnniversaryDate of the contact.
         *******************************************************************/

        public string strAnniversaryDate
        {
            // Formatted the same way as strDate, but from T3a41.
            get { return this.m_strAnniversaryDate; }
            internal set { this.m_strAnniversaryDate = value; }
        }

        /*******************************************************************
         *  Description: IMAddress of the contact.
         *******************************************************************/

        public string IMAddress
        {
            // Comes from S8022 in SetMessageTableFields and from S801d in
            // SetMessageTableFields_2010.
            get { return this.m_strIMAddress; }
            internal set { this.m_strIMAddress = value; }
        }

        /*******************************************************************
         *  Description: Hobby of the contact.
         *******************************************************************/

        public string Hobby
        {
            // Only SetMessageTableFields_2010 fills this, from S3a43.
            get { return this.m_strHobby; }
            internal set { this.m_strHobby = value; }
        }

    
        /*******************************************************************
         *  Description: TTYTDDTelephoneNumber of the contact.
         *******************************************************************/

        public string TTYTDDTelephoneNumber
        {
            // Only SetMessageTableFields_2010 fills this, from S3a4b.
            get { return this.m_strTTYTDDTelephoneNumber; }
            internal set { this.m_strTTYTDDTelephoneNumber = value; }
        }

        /*******************************************************************
         *  Description: ZIPorPostalCode of the contact.
         *******************************************************************/

        public string ZIPorPostalCode
        {
            // Only SetMessageTableFields fills this, from S809e. It is kept apart from the home,
            // other and business postal codes.
            get { return this.m_strZIPorPostalCode; }
            internal set { this.m_strZIPorPostalCode = value; }
        }
        #endregion

        #region Constructor
        /*******************************************************************
        *  Method      : EdbContact
        *  Description : Constructor
        *******************************************************************/
        public EdbContact()
        {
            // Most string fields start as empty strings, so a contact without a given tag reads
            // back an empty value. Fields not listed here stay null until a tag sets them, for
            // example FullName, Companies, FileAs, BusinessAddressPostOfficeBox, strFolderId and
            // the body fields. The fallback checks in SetMessageTableFields therefore test for
            // both null and empty.
            m_strContactId = "";
            m_strMessageClass = "";
            m_strTitle = "";
            m_strSuffix = "";
            m_strDisplayName = "";
            m_strReferredBy = "";
            m_strSpouseName = "";
            m_strFirstName = "";
            m_strMiddleName = "";
            m_strNickName = "";
            m_strLastName = "";
            m_strCompanyPhone = "";
            m_strBusinessPhone = "";
            m_strBusinessPhone2 = "";
            m_strHomePhone = "";
            m_strHomePhone2 = "";
            m_strHomeAddressStreet = "";
            m_strHomeAddressCity = "";
            m_strHomeAddressCountry = "";
            m_strHomeAddressPostalCode = "";
            m_strHomeAddressState = "";
            m_strHomeAddress = "";
            m_strOtherAddressCity = "";
            m_strOtherAddressCountry = "";
            m_strOtherAddressPostalCode = "";
            m_strOtherAddressState = "";
            m_strContacts = "";
            m_strOtherAddressStreet = "";
            m_strBody = "";
            m_strCountryOrRegion = "";
            m_strBusinessAddressCountry = "";
            m_strBusinessAddressCity = "";
            m_strBusinessAddressPostalCode = "";
            m_strBusinessAddressState = "";
            m_strBusinessAddressStreet = "";
            m_strDepartment = "";
            m_strOffice = "";
            m_strProfession = "";
            m_strJobTitle = "";
            m_strAssistantName = "";
            m_strAssistantPhone = "";
            m_strManagerName = "";
            m_strPager = "";
            m_strCarPhoneNumber = "";
            m_strOtherPhoneNumber = "";
            m_strISDN = "";
            m_strIFBR = "";
            m_strHomeFax = "";
            m_strOtherFax = "";
            m_strWebPageAddress1 = "";
            m_strEmail1Address = "";
            m_strEmail2Address = "";
            m_strEmail3Address = "";
            m_strEmailAddress2DisplayAs = "";
            m_strEmailAddress3DisplayAs = "";
            m_strType = "";
            m_strDate = "";
            m_strAnniversaryDate = "";
            // Default used when no L26 value parses. The fill methods overwrite it with the stored
            // value plus one.
            Importance = (int)EnumMsgImportance.IMPORTANCE_NORMAL;             //Default
            // Stays -1 unless SetMessageTableFields parses an L3fde value.
            InternetCodePageID = -1;    
        }
        #endregion

        #region Methods
        /*******************************************************************
        *  Method      : IsUnicodeEncoding
        *  Description : Method is used to check Unicode encoing
        *******************************************************************/
        private bool IsUnicodeEncoding(string p_strText)
        {
            // The result stays false when the conversion throws, so any exception is reported as
            // false.
            bool isUnicodeText = false;
            // ASCIIEncoding encodes every character outside the 7-bit range as a '?' byte.
            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();

            try
            {
                // Convert the string into an array of ASCII bytes.
                byte[] array = ascii.GetBytes(p_strText);

                // BitConverter.ToString writes each byte as two upper-case hex digits joined by
                // dashes. Removing the dashes leaves one hex run; for example, bytes 0x41 0x42
                // become 4142.
                string asciiString = BitConverter.ToString(array);
                asciiString = asciiString.Replace("-", "");
                string pattern = "63{" + array.Length.ToString() + "}";

                // The text is reported as Unicode whenever the hex run does not match the regex
                // pattern built above, which depends on the byte count.
                if(System.Text.RegularExpressions.Regex.IsMatch(asciiString, pattern) != true)
                {
                    isUnicodeText = true;
                }
            }
            catch (Exception ex)
            {
                // Errors go to the engine's shared log, and the method then returns its current
                // result.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return isUnicodeText;
        }

        /*******************************************************************
        *  Method      : IsUnicodeEncodingAlternate
        *  Description : Method is used to check unicode encoding
        *******************************************************************/
        private bool IsUnicodeEncodingAlternate(string p_strText)
        {
            bool isUnicodeText = false;
            // UnicodeEncoding is little-endian UTF-16, so each character below U+0100 produces its
            // low byte followed by a zero byte.
            System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();

            try
            {
                // Convert the string into an array of Unicode bytes.
                byte[] array = unicode.GetBytes(p_strText);

                // Returns true when the first two characters both have a zero high byte. For
                // example, 'AB' encodes as 41 00 42 00 and passes, while a string starting with
                // U+03A9 encodes as A9 03 and fails.
                if (array.Length >= 4 && array[1] == 00 && array[3] == 00)
                {
                    return true;
                }
                else if (array.Length < 4 && array.Length >= 1 && array[1] == 00)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A null argument makes GetBytes throw ArgumentNullException. The exception is
                // logged here, and false is returned.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return isUnicodeText;
        }

        /*******************************************************************
        *  Method      : ConvertAsciiStringFromUnicode
        *  Description : Method to convert the string to ASCII from Unicode
        *******************************************************************/
        private string ConvertAsciiStringFromUnicode(string strUnicode)
        {
            string strASCII="";
            System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();
            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();

            try
            {
                // Encodes as little-endian UTF-16 and then decodes those bytes as ASCII, so each
                // ASCII character comes back followed by a NUL; for example, 'AB' becomes
                // 'A\0B\0'. Any byte above 0x7F decodes to '?'.
                byte[] array = unicode.GetBytes(strUnicode);
                strASCII = ascii.GetString(array);
            }
            catch (Exception ex)
            {
                // On failure, the result stays an empty string after logging.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return strASCII;
        }

        /*******************************************************************
        *  Method      : addColValues
        *  Description : Add all column values into a text
        *******************************************************************/
        private void addColValues(string p_strFileName, string colName, string p_strValue)
        {
            StreamWriter fileNameWrite = null;

            // Creates the text file first when it is absent, closing the new writer at once so
            // that AppendText below can open the file again.
            if (!File.Exists(@"D:\Column  Information\" + p_strFileName + ".txt"))
            {
                fileNameWrite = File.CreateText(@"D:\Column  Information\" + p_strFileName + ".txt");
                fileNameWrite.Close();
            }
            // Each call appends one line made of the column name, a space and the value. The using
            // block disposes the writer even if a write throws.
            using (fileNameWrite = File.AppendText(@"D:\Column  Information\" + p_strFileName + ".txt"))
            {
                fileNameWrite.Write(colName + " ");
                fileNameWrite.WriteLine(p_strValue);
                fileNameWrite.Close();
            }
        }

        /*******************************************************************
        *  Method      : SetMessageTableFields
        *  Description : Populate the Message table
        *******************************************************************/
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Stays false unless the whole pass, including the blocks after the loop, finishes
            // without an exception reaching the outer catch.
            bool blnSuccess = false;
            try
            {
                ArrayList arrTagValue;
                // Each column is handled on its own: the inner try/catch logs a failure for one
                // tag and moves on to the next key. That failure can be a null or empty value
                // list, or a value that does not parse. When several tags write the same property,
                // the last one in the dictionary's enumeration order remains.
                foreach (string strTag in p_dictColVal.Keys)
                {
                    arrTagValue = p_dictColVal[strTag];
                    try
                    {
                        if (arrTagValue[0] != null && arrTagValue[0] != null)
                        {
                            // Cleans the first value in place inside the caller's list, which the
                            // ref dictionary shares. Later reads of any key, including the direct
                            // lookups in the body and attachment cases and the fallback blocks
                            // after the loop, therefore see cleaned text. Replacing a list element
                            // does not change the dictionary itself, so the enumeration over Keys
                            // continues.
                            arrTagValue[0] = Validate(arrTagValue[0].ToString());
                        }
                        // Only tags whose first value is non-null reach the switch. Tags with no
                        // case are ignored without logging.
                        if (arrTagValue != null && arrTagValue[0] != null)
                        {
                            // String switch cases match exactly and case-sensitively, so 'S804B'
                            // and 's804b' would be different keys. The key spelling must match
                            // what the table reader produces.
                            switch (strTag)
                            {
                                case "S8029":
                                    // S8029 counts as the business address only for EXCHANGE2007
                                    // pages during a public folder scan; otherwise it is ignored.
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && true == EdbEngine.isPublicFolderScan)
                                    {
                                        strBusinessAddress = arrTagValue[0].ToString();
                                    }
                                    break;
                                case "S8095":
                                    // On EXCHANGE2003 pages the home address comes from S8095.
                                    // EXCHANGE2007 pages outside a public folder scan use S800f
                                    // instead, in the next case.
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                    {
                                        strHomeAddress = arrTagValue[0].ToString();
                                    }
                                    break;
                                case "S800f":
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && false == EdbEngine.isPublicFolderScan)
                                    {
                                        strHomeAddress = arrTagValue[0].ToString();
                                    }
                                    break;
                                case "S3a2b":
                                    // S3a2b is the only tag in this loop for the PO box. The
                                    // post-loop fallbacks fill it only when this tag left it null
                                    // or empty.
                                    BusinessAddressPostOfficeBox = arrTagValue[0].ToString();
                                    break;
                                case "S80c0":
                                    // Business city is written by S80c0, S3a27, S8044, S8097 and
                                    // S804C. When several are present, the dictionary's
                                    // enumeration order decides which one remains.
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S816e":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S3a28":
                                    // S3a28 is accepted as the business state only for
                                    // EXCHANGE2007 pages outside a public folder scan. S802a below
                                    // is accepted only for other page sizes.
                                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && false == EdbEngine.isPublicFolderScan)
                                    {
                                        strBusinessAddressState = arrTagValue[0].ToString();
                                    }
                                    break;
                                case "S3a27":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S81c5":
                                    // Full name comes from S81c5 here. SetMessageTableFields_2010
                                    // reads it from S80f9 instead.
                                    FullName = arrTagValue[0].ToString();
                                    break;
                                case "S70":
                                    FileAs = arrTagValue[0].ToString();
                                    break;
                                case "S8043":
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S800d":
                                    // S800d sets the business address for every page size, unlike
                                    // S8029 above.
                                    strBusinessAddress = arrTagValue[0].ToString();
                                    break;
                                case "S8044":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S802a":
                                    // S802a is skipped on EXCHANGE2007 pages, where S3a28 supplies
                                    // the state instead outside public folder scans.
                                    if (EdbFileHeader.m_intPageSize != (int)PageSize.EXCHANGE2007)
                                    {
                                        strBusinessAddressState = arrTagValue[0].ToString();
                                    }
                                    break;
                                case "S8045":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S8046":
                                    BusinessAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "L26":
                                    try
                                    {
                                        // Int32.Parse accepts only plain integer text. A failure
                                        // is logged at Debug level and leaves Importance
                                        // unchanged.
                                        Importance = Int32.Parse(arrTagValue[0].ToString());
                                        // The stored value is shifted up by one before it is kept;
                                        // for example, 0 becomes 1 and 2 becomes 3.
                                        Importance += 1;
                                    }
                                    catch(Exception ex)
                                    {
                                        EdbEngine.m_objLogFile.Debug(ex.Message);
                                        EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                    }
                                    break;
                                case "S3a50":
                                    PersonalHomePage = arrTagValue[0].ToString();
                                    break;
                                case "S3a1a":
                                    PrimaryTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "L3fde":
                                    // This case has no local try. A parse failure goes to the
                                    // per-tag catch, is logged as an error, and InternetCodePageID
                                    // keeps -1.
                                    InternetCodePageID = Int32.Parse(arrTagValue[0].ToString());
                                    break;
                                case "MS3a58":
                                    {
                                        // The raw multi-value text is stored first, so it stays as
                                        // read when no length prefix is found below.
                                        Children = arrTagValue[0].ToString();
                                        // The text is re-encoded as UTF-8 and written out as hex,
                                        // so the first 0x1A byte can be found by searching for
                                        // '1A'.
                                        Byte[] btChildren = System.Text.Encoding.UTF8.GetBytes(Children);
                                        string output = BitConverter.ToString(btChildren).Replace("-", "");
                                        // Dividing the hex offset by two gives the byte index of
                                        // the marker. When '1A' is absent, IndexOf returns -1 and
                                        // integer division truncates that to 0. Both a missing
                                        // marker and a marker at the first byte therefore take the
                                        // empty branch, and Children keeps the raw text.
                                        int intMatchCount = output.IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                        if (intMatchCount == -1 || intMatchCount == 0)
                                        {
                                        }
                                        else
                                        {
                                            // The bytes before the marker are read as lengths, and
                                            // the strings start right after the marker.
                                            MemoryStream ms = new MemoryStream(btChildren);
                                            BinaryReader br = new BinaryReader(ms);
                                            // Skips the length bytes and the marker itself; for
                                            // example, one length byte puts the reader at offset
                                            // 2.
                                            br.BaseStream.Position = intMatchCount + 1;
                                            Children = "";
                                            int len = 0, prevLen = 0;
                                            // Worked example: bytes 05 1A 41 42 43 44 45 46 give a
                                            // marker index of 1. The first length is 5 - 1 = 4, so
                                            // 'ABCD' and a comma are added. The remaining two
                                            // bytes then add 'EF', giving 'ABCD,EF'.
                                            for (int i = 0; i < intMatchCount; i++)
                                            {
                                                if (i != 0)
                                                {
                                                    // After the first, each length is the current byte
                                                    // minus the previous length; the first length is its
                                                    // byte minus one.
                                                    len = (btChildren[i] - prevLen);
                                                }
                                                else
                                                {
                                                    len = (btChildren[i]) - 1;
                                                }
                                                Children += System.Text.Encoding.UTF8.GetString(br.ReadBytes(len));
                                                Children += ",";
                                                prevLen = len;
                                            }
                                            // Whatever follows the last counted string becomes the
                                            // final item, with no trailing comma.
                                            int position = (int)br.BaseStream.Position;
                                            Children += System.Text.Encoding.UTF8.GetString(br.ReadBytes(btChildren.Length - position));
                                        }
                                        break;
                                    }
                                case "S814a":
                                    // S814a and S8125 both feed Mileage, and the later-enumerated
                                    // one remains.
                                    Mileage = arrTagValue[0].ToString();
                                    break;
                                case "S3a0d":
                                    Location = arrTagValue[0].ToString();
                                    break;
                                case "S8125":
                                    Mileage = arrTagValue[0].ToString();
                                    break;
                                case "S3a49":
                                    ComputerNetworkName = arrTagValue[0].ToString();
                                    break;
                                case "S808b":
                                    BillingInformation = arrTagValue[0].ToString();
                                    break;
                                case "S800b":
                                    // S808b and S800b both write BillingInformation, so the
                                    // later-enumerated value remains.
                                    BillingInformation = arrTagValue[0].ToString();
                                    break;
                                case "S3a00":
                                    ContactAccount = arrTagValue[0].ToString();
                                    break;
                                case "S3a45":
                                    Title = arrTagValue[0].ToString();
                                    break;
                                case "S3a05":
                                    Suffix = arrTagValue[0].ToString();
                                    break;
                                case "Se1d":
                                    // Se1d supplies the text shown in the Display Name column.
                                    strDisplayName = arrTagValue[0].ToString();
                                    break;
                                case "S3a06":
                                    FirstName = arrTagValue[0].ToString();
                                    // Removes '<', ';' and '?' from the name. The same cleaning is
                                    // repeated for S8091, the middle and last names, and the
                                    // company.
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    break;
                                case "S8091":
                                    FirstName = arrTagValue[0].ToString();
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    break;
                                case "S3a48":
                                    strSpouseName = arrTagValue[0].ToString();
                                    break;
                                case "S3a44":
                                    strMiddleName = arrTagValue[0].ToString();
                                    strMiddleName = strMiddleName.Replace("<", "");
                                    strMiddleName = strMiddleName.Replace(";", "");
                                    strMiddleName = strMiddleName.Replace("?", "");
                                    break;
                                case "S3a4f":
                                    strNickName = arrTagValue[0].ToString();
                                    break;
                                case "S3a1d":
                                    RadioTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a11":
                                    strLastName = arrTagValue[0].ToString();
                                    strLastName = strLastName.Replace("<", "");
                                    strLastName = strLastName.Replace(";", "");
                                    strLastName = strLastName.Replace("?", "");
                                    break;
                                case "S3a1c":
                                    MobileTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a08":
                                    strBusinessPhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a1b":
                                    strBusinessPhone2 = arrTagValue[0].ToString();
                                    break;
                                case "S3a09":
                                    strHomePhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a2f":
                                    strHomePhone2 = arrTagValue[0].ToString();
                                    break;
                                case "S3a59":
                                    strHomeAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S3a5a":
                                    strHomeAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S3a5b":
                                    HomeAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S3a5c":
                                    strHomeAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S3a5d":
                                    strHomeAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S3a5f":
                                    strOtherAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S3a60":
                                    strOtherAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S3a61":
                                    OtherAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S3a62":
                                    strOtherAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S3a63":
                                    strOtherAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S808d":
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S804B":
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S3a26":
                                    // S3a26 writes the same text to both CountryOrRegion and
                                    // BusinessAddressCountry.
                                    CountryOrRegion = arrTagValue[0].ToString();
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S8097":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S804C":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S3a2a":
                                    BusinessAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S804D":
                                    BusinessAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S809e":
                                    // S809e is the only source of ZIPorPostalCode.
                                    ZIPorPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S80a5":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S804E":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S80a6":
                                    strBusinessAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S804F":
                                    strBusinessAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S3a16":
                                    Companies = arrTagValue[0].ToString();
                                    Companies = Companies.Replace("<", "");
                                    Companies = Companies.Replace(";", "");
                                    Companies = Companies.Replace("?", "");
                                    break;
                                case "S3a57":
                                    strCompanyPhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a18":
                                    strDepartment = arrTagValue[0].ToString();
                                    break;
                                case "S3a19":
                                    strOffice = arrTagValue[0].ToString();
                                    break;
                                case "I3a4d":
                                    // The I3a4d value is stored as its text form.
                                    Gender = arrTagValue[0].ToString();
                                    break;
                                case "S3a46":
                                    strProfession = arrTagValue[0].ToString();
                                    break;
                                case "S3a17":
                                    strJobTitle = arrTagValue[0].ToString();
                                    break;
                                case "S3a30":
                                    strAssistantName = arrTagValue[0].ToString();
                                    break;
                                case "S3a2e":
                                    strAssistantPhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a4e":
                                    strManagerName = arrTagValue[0].ToString();
                                    break;
                                case "S3a21":
                                    strPager = arrTagValue[0].ToString();
                                    break;
                                case "S3a1e":
                                    strCarPhoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a1f":
                                    strOtherPhoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a2d":
                                    strISDN = arrTagValue[0].ToString();
                                    break;
                                case "S8106":
                                    strIFBR = arrTagValue[0].ToString();
                                    break;
                                case "S3a25":
                                    strHomeFax = arrTagValue[0].ToString();
                                    break;
                                case "S3a24":
                                    BusinessFaxNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a23":
                                    strOtherFax = arrTagValue[0].ToString();
                                    break;
                                case "S3a51":
                                    strWebPageAddress1 = arrTagValue[0].ToString();
                                    break;
                                case "S81b2":
                                    {
                                        // Email1Address is replaced only when it is null, empty or
                                        // lacks '@', so once a value containing '@' is stored,
                                        // later guarded tags leave it alone. Example: S81ae gives
                                        // text without '@'; S81b2 then gives text with '@' and
                                        // replaces it; a following S81af is ignored.
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81ae":
                                    {
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81af":
                                    {
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b0":
                                    {
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b1":
                                    {
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S801f":
                                    // S801f overwrites Email1Address unconditionally here, and it
                                    // is applied again after the loop, so it outranks every
                                    // guarded email tag.
                                    Email1Address = arrTagValue[0].ToString();
                                    break;
                                case "S8014":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8013":
                                    {
                                        // S8013 feeds Email1Address here, while
                                        // SetMessageTableFields_2010 reads the same tag as a home
                                        // address.
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8015":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || (string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b8":
                                    {
                                        if ((Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b7":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b3":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b5":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b6":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8011":
                                    {
                                        if ((Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81bc":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || (string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81ba":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || (string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81bb":
                                    {
                                        if ((Email3Address != null && !Email3Address.Contains("@")) || (string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8012":
                                    {
                                        // && binds tighter than ||, so the '@' test applies only
                                        // on EXCHANGE2007 pages. On other page sizes, this tag
                                        // fills Email3Address only when it is still null or empty.
                                        if ((EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && Email3Address != null && !Email3Address.Contains("@")) || (string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S802c":
                                    {
                                        // Same precedence as S8012: on pages other than
                                        // EXCHANGE2007, S802c fills Email1Address only when that
                                        // property is null or empty.
                                        if ((EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && Email1Address != null && !Email1Address.Contains("@")) || (string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S802d":
                                    {
                                        // Same precedence again: outside EXCHANGE2007 pages, S802d
                                        // only fills an empty Email2Address.
                                        if ((EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && Email2Address != null && !Email2Address.Contains("@")) || (string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S802e":
                                    {
                                        // Outside EXCHANGE2007 pages, S802e only fills an empty
                                        // Email3Address.
                                        if ((EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && Email3Address != null && !Email3Address.Contains("@")) || (string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b4":
                                    // The display-as text for the second and third addresses is
                                    // stored without any '@' check.
                                    strEmailAddress2DisplayAs = arrTagValue[0].ToString();
                                    break;
                                case "S81b9":
                                    strEmailAddress3DisplayAs = arrTagValue[0].ToString();
                                    break;
                                case "S8022":
                                    // The IM address comes from S8022 here and from S801d in
                                    // SetMessageTableFields_2010.
                                    IMAddress = arrTagValue[0].ToString();
                                    break;
                                case "Q6748":
                                    {
                                        // Folder id text that AddItemToGlobalHash later uses as
                                        // the key for this contact's table.
                                        strFolderId = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "N67b0":
                                    {
                                        // Item id text, used as the Id column of the folder table.
                                        strContactId = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "S1a":
                                    // Type text for the Type column.
                                    strType = arrTagValue[0].ToString();
                                    break;
                                case "T39":
                                    try
                                    {
                                        // The value is read as a 64-bit FILETIME count and
                                        // converted to local time by DateTime.FromFileTime.
                                        // Non-numeric text, or a negative or out-of-range count,
                                        // throws and is logged at Debug level, leaving strDate
                                        // empty.
                                        Int64 timestamp = System.Convert.ToInt64(arrTagValue[0].ToString());
                                        DateTime dtFromTimestamp2 = DateTime.FromFileTime(timestamp);
                                        // Formatted with the current culture, so the stored text
                                        // follows the regional settings of the machine running the
                                        // scan.
                                        strDate = dtFromTimestamp2.ToString();
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.m_objLogFile.Debug(ex.Message);
                                        EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        break;
                                    }
                                case "T3008":
                                    {
                                        try
                                        {
                                            // T3008 is taken as the birthday only on EXCHANGE2003
                                            // pages. T3a42 below sets it for every page size.
                                            if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2003)
                                            {
                                                Int64 timestamp1 = System.Convert.ToInt64(arrTagValue[0].ToString());
                                                Birthday = DateTime.FromFileTime(timestamp1);
                                            }
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                            break;
                                        }
                                    }
                                case "T3a42":
                                    {
                                        try
                                        {
                                            Int64 timestamp1 = System.Convert.ToInt64(arrTagValue[0].ToString());
                                            // T3a42 sets Birthday on every page size. When T3008
                                            // is also present on EXCHANGE2003 pages, the
                                            // later-enumerated of the two remains.
                                            Birthday = DateTime.FromFileTime(timestamp1);
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                            break;
                                        }
                                    }
                                case "T3a41":
                                    {
                                        try
                                        {
                                            Int64 timestamp2 = System.Convert.ToInt64(arrTagValue[0].ToString());
                                            // The anniversary is converted the same way as T39 and
                                            // stored as culture-formatted text. A conversion
                                            // failure leaves strAnniversaryDate empty.
                                            DateTime dtAnniversaryDate = DateTime.FromFileTime(timestamp2);
                                            strAnniversaryDate = dtAnniversaryDate.ToString();
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                            break;
                                        }
                                    }
                                case "N67b3":
                                    {
                                        //If there exists attachment for this particular item
                                        try
                                        {
                                            ArrayList arrAttachment = null;
                                            // Reads the same list again by key. Its first value
                                            // was already cleaned by Validate in this iteration.
                                            arrAttachment = p_dictColVal["N67b3"];

                                            if (arrAttachment[0] != null)
                                            {
                                                string strAttachmentIds = arrAttachment[0].ToString();
                                                string[] strAttachmentIdArray = null;

                                                // GetAttachmentIds splits the id text into an array.
                                                // Only when it reports success is the attachment
                                                // array rebuilt, which replaces any array set by an
                                                // earlier call.
                                                if (EdbAttachment.GetAttachmentIds(strAttachmentIds, out strAttachmentIdArray))
                                                {
                                                    if (strAttachmentIdArray != null)
                                                    {
                                                        objContactAttachment = new EdbAttachment[strAttachmentIdArray.Length];
                                                    }
                                                    for (int intAttachmentCounter = 0; intAttachmentCounter < strAttachmentIdArray.Length; intAttachmentCounter++)
                                                    {
                                                        EdbAttachment objAttachment = null;
                                                        // Each id is looked up with the flag false in the
                                                        // table named by p_strTableName. Whatever
                                                        // GetAttachment returns through its out parameter
                                                        // goes into the matching slot.
                                                        EdbAttachment.GetAttachment(strAttachmentIdArray[intAttachmentCounter], false, p_strTableName, out objAttachment);
                                                        objContactAttachment[intAttachmentCounter] = objAttachment;
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Failures here are dropped without logging and can
                                            // leave the array partly filled.
                                            break;
                                        }
                                    }
                                case "N1013":
                                    {
                                        try
                                        {
                                            string strBodyValue = "";
                                            ArrayList arrBodyContact = null;
                                            arrBodyContact = p_dictColVal["N1013"];

                                            //Remove coresponding HexValues
                                            if (arrBodyContact[0] != null)
                                            {
                                                strBodyValue = arrBodyContact[0].ToString();
                                                // The hex text becomes bytes kept in btContactBody.
                                                // GetCodePageEncoding then picks an encoding from
                                                // the whole column dictionary, and that encoding
                                                // decodes the bytes into strHtmlBody.
                                                btContactBody = EdbHelper.HexStringToByteArray(strBodyValue);
                                                strHtmlBody = EdbHelper.GetCodePageEncoding(p_dictColVal).GetString(btContactBody);
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            // Any failure while decoding is dropped silently and
                                            // leaves the previous body values unchanged.
                                            break;
                                        }
                                    }
                                case "S1000":
                                    {
                                        try
                                        {
                                            ArrayList arrBodyTag = null;
                                            arrBodyTag = p_dictColVal["S1000"];

                                            if (arrBodyTag[0] != null)
                                            {
                                                // S1000 supplies body text directly. It competes
                                                // with N1013 and N827b for strHtmlBody, and the last
                                                // one enumerated remains.
                                                strHtmlBody = arrBodyTag[0].ToString();
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                case "N827b":
                                    {
                                        try
                                        {
                                            ArrayList arrHTML = null;
                                            arrHTML = p_dictColVal["N827b"];


                                            if (arrHTML[0] != null)
                                            {
                                                try
                                                {
                                                    // Same decoding path as N1013, but the bytes are not
                                                    // kept in btContactBody.
                                                    Byte[] HTMLBytes = EdbHelper.HexStringToByteArray(arrHTML[0].ToString());
                                                    strHtmlBody = EdbHelper.GetCodePageEncoding(p_dictColVal).GetString(HTMLBytes);
                                                }
                                                catch (Exception ex)
                                                {
                                                }
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                case "N1009":
                                    {
                                        try
                                        {
                                            ArrayList arrRTFBody = null;
                                            arrRTFBody = p_dictColVal["N1009"];

                                            if (arrRTFBody[0] != null)
                                            {
                                                try
                                                {
                                                    Byte[] btCompressedRTFBody = EdbHelper.HexStringToByteArray(arrRTFBody[0].ToString());
                                                    string strUncompressedBody = "";
                                                    // LzfuDecoderVersion2 reports success through its
                                                    // return value. strRTFBody changes only on true, so
                                                    // both a false result and an exception leave it
                                                    // unchanged.
                                                    if (EdbHelper.LzfuDecoderVersion2(btCompressedRTFBody, out strUncompressedBody))
                                                    {
                                                        strRTFBody = strUncompressedBody;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                }

                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Error(ex.Message);
                        EdbEngine.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                {//From the pagesize 8k onwards, 
                    // After the loop, EXCHANGE2007 pages outside a public folder scan fill a
                    // still-empty business PO box, postal code and state from S80c7, S80c6 and
                    // S80cd. These checks run after every tag has been applied, so those tags act
                    // only as fallbacks.
                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && false == EdbEngine.isPublicFolderScan)
                    { // Populate the default values if the user did not enter business anywhere
                        ArrayList arrBusinessAddress = null;
                        // TryGetValue plus the null, count and null-element checks stop a missing
                        // or empty list from throwing. Null and empty strings both count as unset.
                        if ((BusinessAddressPostOfficeBox == null || string.Empty == BusinessAddressPostOfficeBox) && p_dictColVal.TryGetValue("S80c7", out arrBusinessAddress)
                            && arrBusinessAddress != null && arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                        {
                            BusinessAddressPostOfficeBox = arrBusinessAddress[0].ToString();
                        }
                        if ((BusinessAddressPostalCode == null || string.Empty == BusinessAddressPostalCode) && p_dictColVal.TryGetValue("S80c6", out arrBusinessAddress)
                            && arrBusinessAddress != null && arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                        {
                            BusinessAddressPostalCode = arrBusinessAddress[0].ToString();
                        }
                        if ((strBusinessAddressState == null || string.Empty == strBusinessAddressState) && p_dictColVal.TryGetValue("S80cd", out arrBusinessAddress)
                            && arrBusinessAddress != null && arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                        {
                            strBusinessAddressState = arrBusinessAddress[0].ToString();
                        }
                    }
                    // Public folder scans on EXCHANGE2007 pages use a different set of fallback
                    // tags: S80db for city, S80e1 for postal code, S80e2 for PO box and S80e8 for
                    // state. Each fills its property only when that property is still null or
                    // empty.
                    if (EdbFileHeader.m_intPageSize == (int)PageSize.EXCHANGE2007 && true == EdbEngine.isPublicFolderScan)
                    {
                        ArrayList arrBusinessAddress = new ArrayList();
                        if ((strBusinessAddressCity == null || string.Empty == strBusinessAddressCity) && p_dictColVal.TryGetValue("S80db", out arrBusinessAddress))
                        {
                            if (arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                            {
                                strBusinessAddressCity = arrBusinessAddress[0].ToString();
                            }
                        }
                        if ((BusinessAddressPostalCode == null || string.Empty == BusinessAddressPostalCode) && p_dictColVal.TryGetValue("S80e1", out arrBusinessAddress))
                        {
                            if (arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                            {
                                BusinessAddressPostalCode = arrBusinessAddress[0].ToString();
                            }
                        }
                        if ((BusinessAddressPostOfficeBox == null || string.Empty == BusinessAddressPostOfficeBox) && p_dictColVal.TryGetValue("S80e2", out arrBusinessAddress))
                        {
                            if (arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                            {
                                BusinessAddressPostOfficeBox = arrBusinessAddress[0].ToString();
                            }
                        }
                        if ((strBusinessAddressState == null || string.Empty == strBusinessAddressState) && p_dictColVal.TryGetValue("S80e8", out arrBusinessAddress))
                        {
                            if (arrBusinessAddress.Count != 0 && arrBusinessAddress[0] != null)
                            {
                                strBusinessAddressState = arrBusinessAddress[0].ToString();
                            }
                        }

                    }
                    {//Common for both 4k and 8k
                        try
                        {
                            ArrayList arrEmail1Address = null;
                            // Runs for every page size: a non-null S801f value replaces whatever
                            // the loop chose for Email1Address. A failure in this block is
                            // ignored.
                            if (p_dictColVal.TryGetValue("S801f", out arrEmail1Address))
                            {
                                if (arrEmail1Address[0] != null)
                                {
                                    Email1Address = arrEmail1Address[0].ToString();
                                }
                            }
                        }
                        catch
                        { }
                        // Reaching this point marks success even when individual tags failed in
                        // the loop, because those failures were caught per tag.
                        blnSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blnSuccess;
        }

        /*******************************************************************
        *  Method      : SetMessageTableFields_2010
        *  Description : Populate the Message table
        *******************************************************************/
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow as SetMessageTableFields: a per-tag switch over cleaned first values, with
            // per-tag error logging. It uses its own tag mapping and has no page-size fallbacks
            // after the loop.
            bool blnSuccess = false;
            try
            {
                ArrayList arrTagValue;
                foreach (string strTag in p_dictColVal.Keys)
                {
                    arrTagValue = p_dictColVal[strTag];
                    try
                    {
                        if (arrTagValue[0] != null && arrTagValue[0] != null)
                        {
                            // Cleans the value in the caller's shared list before any case reads
                            // it, as in SetMessageTableFields.
                            arrTagValue[0] = Validate(arrTagValue[0].ToString());
                        }
                        if (arrTagValue != null && arrTagValue[0] != null)
                        {
                            switch (strTag)
                            {
                                case "S800a":
                                    // S800a always sets the home address.
                                    strHomeAddress = arrTagValue[0].ToString();
                                    break;
                                case "S8013":
                                    {
                                        // S8013 becomes the home address only in a public folder
                                        // scan, whereas SetMessageTableFields reads the same tag
                                        // as an email address.
                                        if (EdbEngine.isPublicFolderScan)
                                        {
                                            strHomeAddress = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8037":
                                case "S8028":
                                    // S8037 and S8028 fall through to one assignment, so either
                                    // tag sets Email1Address unconditionally.
                                    Email1Address = arrTagValue[0].ToString();
                                    break;
                                case "I3a4d":
                                    Gender = arrTagValue[0].ToString();
                                    break;
                                case "S3a0c":
                                    // Language is filled only in this method.
                                    Language = arrTagValue[0].ToString();
                                    break;
                                case "S802b":
                                    {
                                        // S802b and Se1d both write strDisplayName, so the
                                        // later-enumerated one remains.
                                        strDisplayName = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "S800e":
                                    // S800e overwrites Email1Address without checking for '@'.
                                    Email1Address = arrTagValue[0].ToString();
                                    break;
                                case "MS3a58":
                                    {
                                        Children = arrTagValue[0].ToString();

                                        Byte[] btChildren = System.Text.Encoding.UTF8.GetBytes(Children);
                                        string output = BitConverter.ToString(btChildren).Replace("-", "");
                                        // Same length-prefix parsing as the MS3a58 case in
                                        // SetMessageTableFields. A missing marker again truncates
                                        // to 0 and keeps the raw text.
                                        int intMatchCount = output.IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                        if (intMatchCount == -1 || intMatchCount == 0)
                                        {
                                        }
                                        else
                                        {
                                            MemoryStream ms = new MemoryStream(btChildren);
                                            BinaryReader br = new BinaryReader(ms);
                                            br.BaseStream.Position = intMatchCount + 1;
                                            Children = "";
                                            int len = 0, prevLen = 0;
                                            for (int i = 0; i < intMatchCount; i++)
                                            {
                                                if (i != 0)
                                                {
                                                    len = (btChildren[i] - prevLen);
                                                }
                                                else
                                                {
                                                    len = (btChildren[i]) - 1;
                                                }
                                                Children += System.Text.Encoding.UTF8.GetString(br.ReadBytes(len));
                                                Children += ",";
                                                prevLen = len;
                                            }
                                            int position = (int)br.BaseStream.Position;
                                            Children += System.Text.Encoding.UTF8.GetString(br.ReadBytes(btChildren.Length - position));
                                        }
                                        break;
                                    }
                                case "N1009":
                                    {
                                        try
                                        {
                                            ArrayList arrRTFBody = null;
                                            arrRTFBody = p_dictColVal["N1009"];

                                            if (arrRTFBody[0] != null)
                                            {
                                                try
                                                {
                                                    Byte[] btCompressedRTFBody = EdbHelper.HexStringToByteArray(arrRTFBody[0].ToString());
                                                    string strUncompressedBody = "";
                                                    // As in SetMessageTableFields, strRTFBody changes
                                                    // only when the decoder returns true.
                                                    if (EdbHelper.LzfuDecoderVersion2(btCompressedRTFBody, out strUncompressedBody))
                                                    {
                                                        strRTFBody = strUncompressedBody;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                }

                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                case "L26":
                                    {
                                        try
                                        {
                                            ArrayList arrImp = null;
                                            // Looks the L26 list up again and skips an empty
                                            // string so that Parse is not called on it. Any
                                            // exception, such as non-numeric text, is swallowed
                                            // without logging, and Importance keeps its previous
                                            // value.
                                            if (p_dictColVal.TryGetValue("L26", out arrImp))
                                            {
                                                string strValue = arrImp[0].ToString();

                                                if (strValue != null && strValue != "")
                                                {
                                                    // The stored value plus one, as in
                                                    // SetMessageTableFields: 1 becomes 2.
                                                    Importance = Int32.Parse(strValue);
                                                    Importance += 1;
                                                }
                                            }
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            break;
                                        }
                                    }
                                case "N1013":
                                    {
                                        try
                                        {
                                            string strBodyValue = "";
                                            ArrayList arrBodyContact = null;
                                            arrBodyContact = p_dictColVal["N1013"];

                                            if (arrBodyContact[0] != null)
                                            {
                                                strBodyValue = arrBodyContact[0].ToString();
                                                // Hex text becomes btContactBody and is decoded with
                                                // the encoding that GetCodePageEncoding picks from
                                                // the column dictionary.
                                                btContactBody = EdbHelper.HexStringToByteArray(strBodyValue);
                                                strHtmlBody = EdbHelper.GetCodePageEncoding(p_dictColVal).GetString(btContactBody);
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                case "N67b0":
                                    {
                                        // Item id for the Id column.
                                        strContactId = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "S800f":
                                    // S800f is an email address here, though SetMessageTableFields
                                    // reads the same tag as a home address on EXCHANGE2007 pages.
                                    Email2Address = arrTagValue[0].ToString();
                                    break;
                                case "S811d":
                                    // S811d is one of four business-city tags in this method,
                                    // together with S80c6, S80de and S8159.
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S3a26":
                                    // S3a26 writes both the business country and CountryOrRegion.
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    CountryOrRegion = arrTagValue[0].ToString();
                                    break;
                                case "S8121":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S8122":
                                    strBusinessAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "N67b3":
                                    {
                                        //If there exists attachment for this particular item
                                        try
                                        {
                                            ArrayList arrAttachment = null;
                                            arrAttachment = p_dictColVal["N67b3"];

                                            if (arrAttachment[0] != null)
                                            {
                                                string strAttachmentIds = arrAttachment[0].ToString();
                                                string[] strAttachmentIdArray = null;

                                                if (EdbAttachment.GetAttachmentIds(strAttachmentIds, out strAttachmentIdArray))
                                                {
                                                    if (strAttachmentIdArray != null)
                                                    {
                                                        objContactAttachment = new EdbAttachment[strAttachmentIdArray.Length];
                                                    }
                                                    for (int intAttachmentCounter = 0; intAttachmentCounter < strAttachmentIdArray.Length; intAttachmentCounter++)
                                                    {
                                                        EdbAttachment objAttachment = null;
                                                        EdbAttachment.GetAttachment(strAttachmentIdArray[intAttachmentCounter], false, p_strTableName, out objAttachment);
                                                        objContactAttachment[intAttachmentCounter] = objAttachment;
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            break;
                                        }
                                    }
                                case "N827b":
                                    {
                                        try
                                        {
                                            ArrayList arrHTML = null;
                                            arrHTML = p_dictColVal["N827b"];


                                            if (arrHTML[0] != null)
                                            {
                                                try
                                                {
                                                    Byte[] HTMLBytes = EdbHelper.HexStringToByteArray(arrHTML[0].ToString());
                                                    // Same decoding as N1013, without keeping the bytes.
                                                    strHtmlBody = EdbHelper.GetCodePageEncoding(p_dictColVal).GetString(HTMLBytes);
                                                }
                                                catch (Exception ex)
                                                {
                                                }
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                                case "S3a00":
                                    // ContactAccount comes from the same S3a00 tag in both
                                    // methods.
                                    ContactAccount = arrTagValue[0].ToString();
                                    break;
                                case "S3a05":
                                    Suffix = arrTagValue[0].ToString();
                                    break;
                                case "S3a10":
                                    // OrganizationalIDNumber is filled only in this method.
                                    OrganizationalIDNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a0d":
                                    Location = arrTagValue[0].ToString();
                                    break;
                                case "S3001":
                                    // FileAs comes from S3001 here rather than from S70.
                                    FileAs = arrTagValue[0].ToString();
                                    break;
                                case "S3a06":
                                    FirstName = arrTagValue[0].ToString();
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    break;
                                case "S3a08":
                                    strBusinessPhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a09":
                                    strHomePhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a16":
                                    Companies = arrTagValue[0].ToString();
                                    Companies = Companies.Replace("<", "");
                                    Companies = Companies.Replace(";", "");
                                    Companies = Companies.Replace("?", "");
                                    break;
                                case "S3a17":
                                    strJobTitle = arrTagValue[0].ToString();
                                    break;
                                case "S3a18":
                                    strDepartment = arrTagValue[0].ToString();
                                    break;
                                case "S3a19":
                                    strOffice = arrTagValue[0].ToString();
                                    break;
                                case "S3a02":
                                    // The callback number is filled only in this method.
                                    CallbackTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a1a":
                                    PrimaryTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a1c":
                                    MobileTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a1d":
                                    RadioTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a2c":
                                    // The telex number is filled only in this method.
                                    TelexNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a23":
                                    strOtherFax = arrTagValue[0].ToString();
                                    break;
                                case "S3a24":
                                    BusinessFaxNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a25":
                                    strHomeFax = arrTagValue[0].ToString();
                                    break;
                                case "S3a30":
                                    strAssistantName = arrTagValue[0].ToString();
                                    break;
                                case "S3a43":
                                    // Hobby is filled only in this method.
                                    Hobby = arrTagValue[0].ToString();
                                    break;
                                case "S3a44":
                                    strMiddleName = arrTagValue[0].ToString();
                                    strMiddleName = strMiddleName.Replace("<", "");
                                    strMiddleName = strMiddleName.Replace(";", "");
                                    strMiddleName = strMiddleName.Replace("?", "");
                                    break;
                                case "S3a45":
                                    Title = arrTagValue[0].ToString();
                                    break;
                                case "S3a46":
                                    strProfession = arrTagValue[0].ToString();
                                    break;
                                case "S3a47":
                                    // ReferredBy is filled only in this method.
                                    ReferredBy = arrTagValue[0].ToString();
                                    break;
                                case "S3a48":
                                    strSpouseName = arrTagValue[0].ToString();
                                    break;
                                case "S3a49":
                                    ComputerNetworkName = arrTagValue[0].ToString();
                                    break;
                                case "S3a50":
                                    PersonalHomePage = arrTagValue[0].ToString();
                                    break;
                                case "S3a4b":
                                    // TTYTDDTelephoneNumber is filled only in this method.
                                    TTYTDDTelephoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a57":
                                    strCompanyPhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a59":
                                    strHomeAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S3a60":
                                    strOtherAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S3a61":
                                    OtherAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S3a62":
                                    strOtherAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S3a63":
                                    strOtherAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S3a11":
                                    strLastName = arrTagValue[0].ToString();
                                    strLastName = strLastName.Replace("<", "");
                                    strLastName = strLastName.Replace(";", "");
                                    strLastName = strLastName.Replace("?", "");
                                    break;
                                case "S3a1b":
                                    strBusinessPhone2 = arrTagValue[0].ToString();
                                    break;
                                case "S3a2f":
                                    strHomePhone2 = arrTagValue[0].ToString();
                                    break;
                                case "S3a4f":
                                    strNickName = arrTagValue[0].ToString();
                                    break;
                                case "S3a5a":
                                    strHomeAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S3a5b":
                                    HomeAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S3a5c":
                                    strHomeAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S3a5d":
                                    strHomeAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S3a5f":
                                    strOtherAddressCity = arrTagValue[0].ToString();
                                    break;
                                // In this method S80c6 is a business city, S80e1 a business state
                                // and S80e2 a business street. The fallback blocks of
                                // SetMessageTableFields read S80c6 and S80e1 as a postal code and
                                // S80e2 as a PO box.
                                case "S80c6":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S80de":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S80c7":
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S80df":
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S3a2a":
                                    BusinessAddressPostalCode = arrTagValue[0].ToString();
                                    break;
                                case "S80c9":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S80e1":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S80c5":
                                    strBusinessAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S80e2":
                                    strBusinessAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S80ca":
                                    // S80ca and S815b both write the PO box, and the
                                    // later-enumerated one remains.
                                    BusinessAddressPostOfficeBox = arrTagValue[0].ToString();
                                    break;
                                case "S3a2e":
                                    strAssistantPhone = arrTagValue[0].ToString();
                                    break;
                                case "S3a4e":
                                    strManagerName = arrTagValue[0].ToString();
                                    break;
                                case "S3a21":
                                    strPager = arrTagValue[0].ToString();
                                    break;
                                case "S3a1e":
                                    strCarPhoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a1f":
                                    strOtherPhoneNumber = arrTagValue[0].ToString();
                                    break;
                                case "S3a2d":
                                    strISDN = arrTagValue[0].ToString();
                                    break;
                                case "S8006":
                                    // BillingInformation comes from S8006 here.
                                    BillingInformation = arrTagValue[0].ToString();
                                    break;
                                case "S8091":
                                    FirstName = arrTagValue[0].ToString();
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    break;
                                case "S8106":
                                    strIFBR = arrTagValue[0].ToString();
                                    break;
                                case "S80f9":
                                    // FullName comes from S80f9 here.
                                    FullName = arrTagValue[0].ToString();
                                    break;
                                case "S3a51":
                                    strWebPageAddress1 = arrTagValue[0].ToString();
                                    break;
                                case "S81ae":
                                    {
                                        // S81ae is cleaned of '<', ';' and '?' like the name
                                        // fields, and replaces any earlier Email1Address
                                        // unconditionally.
                                        Email1Address = arrTagValue[0].ToString();
                                        Email1Address = Email1Address.Replace("<", "");
                                        Email1Address = Email1Address.Replace(";", "");
                                        Email1Address = Email1Address.Replace("?", "");
                                        break;
                                    }
                                case "S801a":
                                    {
                                        // S801a and S801b are taken only when their own text
                                        // contains '@'. The guards in SetMessageTableFields
                                        // instead test the value already stored.
                                        if ((arrTagValue[0].ToString().Contains("@")))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S801b":
                                    {
                                        if ((arrTagValue[0].ToString().Contains("@")))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b1":
                                    {
                                        // S81b1 overwrites Email1Address without any check in this
                                        // method.
                                        Email1Address = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "S8010":
                                    {
                                        // S8010 overwrites Email3Address without any check.
                                        Email3Address = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "S8159":
                                    strBusinessAddressCity = arrTagValue[0].ToString();
                                    break;
                                case "S815c":
                                    BusinessAddressCountry = arrTagValue[0].ToString();
                                    break;
                                case "S815a":
                                    strBusinessAddressState = arrTagValue[0].ToString();
                                    break;
                                case "S8158":
                                    strBusinessAddressStreet = arrTagValue[0].ToString();
                                    break;
                                case "S815b":
                                    BusinessAddressPostOfficeBox = arrTagValue[0].ToString();
                                    break;
                                case "S8017":
                                    {
                                        // S8017, S8018 and S8019 only fill an address that is
                                        // still null or empty. They never replace an address set
                                        // earlier in the loop, though later unconditional tags can
                                        // still replace them.
                                        if ((string.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8018":
                                    {
                                        if ((string.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8019":
                                    {
                                        if ((string.IsNullOrEmpty(Email3Address)))
                                        {
                                            Email3Address = arrTagValue[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8023":
                                    // S8023, S8024 and S8025 overwrite without any check, as do
                                    // S801c, S81b8, S800c, S81b6 and S81bb below.
                                    Email1Address = arrTagValue[0].ToString();
                                    break;
                                case "S8024":
                                    Email2Address = arrTagValue[0].ToString();
                                    break;
                                case "S8025":
                                    Email3Address = arrTagValue[0].ToString();
                                    break;
                                case "S801c":
                                    Email1Address = arrTagValue[0].ToString();
                                    break;
                                case "S81b8":
                                    Email1Address = arrTagValue[0].ToString();
                                    break;
                                case "S800c":
                                    Email2Address = arrTagValue[0].ToString();
                                    break;
                                case "S81b6":
                                    Email2Address = arrTagValue[0].ToString();
                                    break;
                                case "S81bb":
                                    Email3Address = arrTagValue[0].ToString();
                                    break;
                                case "S81b4":
                                    strEmailAddress2DisplayAs = arrTagValue[0].ToString();
                                    break;
                                case "S81b9":
                                    strEmailAddress3DisplayAs = arrTagValue[0].ToString();
                                    break;
                                case "S801d":
                                    // The IM address comes from S801d in this method.
                                    IMAddress = arrTagValue[0].ToString();
                                    break;
                                case "Se1d":
                                    {
                                        strDisplayName = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "Q6748":
                                    {
                                        // Folder id used later as the table key by
                                        // AddItemToGlobalHash.
                                        strFolderId = arrTagValue[0].ToString();
                                        break;
                                    }
                                case "S1a":
                                    strType = arrTagValue[0].ToString();
                                    break;
                                case "T39":
                                    try
                                    {
                                        // Same FILETIME conversion as in SetMessageTableFields. A
                                        // failure is logged at Debug level and leaves strDate
                                        // empty.
                                        Int64 timestamp = System.Convert.ToInt64(arrTagValue[0].ToString());
                                        DateTime dtFromTimestamp2 = DateTime.FromFileTime(timestamp);
                                        strDate = dtFromTimestamp2.ToString();
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.m_objLogFile.Debug(ex.Message);
                                        EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                        break;
                                    }
                                case "T3a42":
                                    {
                                        try
                                        {
                                            Int64 timestamp1 = System.Convert.ToInt64(arrTagValue[0].ToString());
                                            // Only T3a42 sets Birthday in this method; T3008 has
                                            // no case here.
                                            Birthday = DateTime.FromFileTime(timestamp1);
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                            break;
                                        }
                                    }
                                case "T3a41":
                                    {
                                        try
                                        {
                                            Int64 timestamp2 = System.Convert.ToInt64(arrTagValue[0].ToString());
                                            DateTime dtAnniversaryDate = DateTime.FromFileTime(timestamp2);
                                            strAnniversaryDate = dtAnniversaryDate.ToString();
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.m_objLogFile.Debug(ex.Message);
                                            EdbEngine.m_objLogFile.Debug(ex.StackTrace);
                                            break;
                                        }
                                    }
                                case "S1000":
                                    {
                                        try
                                        {
                                            ArrayList arrBodyTag = null;
                                            arrBodyTag = p_dictColVal["S1000"];

                                            if (arrBodyTag[0] != null)
                                            {
                                                // S1000 competes with N1013 and N827b for
                                                // strHtmlBody.
                                                strHtmlBody = arrBodyTag[0].ToString();
                                            }
                                            break;
                                        }
                                        catch
                                        {
                                            break;
                                        }
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.m_objLogFile.Error(ex.Message);
                        EdbEngine.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // Set once the loop finishes, because per-tag failures were already caught. Only
                // an exception outside the per-tag try, such as one from a null dictionary, leaves
                // the result false.
                blnSuccess = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blnSuccess;
        }

        /*******************************************************************
        *  Method      : Validate
        *  Description : Method to remove null, carriage return and
        *                line feed characters from a value
        *******************************************************************/
        private string Validate(string p_strValidate)
        {
            // Null and empty input both return an empty string, so callers never get null back.
            if (p_strValidate == null || "" == p_strValidate)
            {
                return "";
            }
            string strValidate = p_strValidate;
            try
            {
                
                // Each character kind is removed only when present; for example, 'ab\r\ncd\0'
                // becomes 'abcd'. Tabs and other control characters stay in place.
                if (strValidate.Contains("\0"))
                {
                    strValidate = strValidate.Replace("\0", "");
                }
                if (strValidate.Contains("\r"))
                {
                    strValidate = strValidate.Replace("\r", "");
                }
                if (strValidate.Contains("\n"))
                {
                    strValidate = strValidate.Replace("\n", "");
                }
            }
            catch (Exception ex)
            {
                // On an exception, the partly cleaned text is returned after logging.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }

            return strValidate;
        }
        /*******************************************************************
        *  Method      : AddItemToGlobalHash
        *  Description : Method to Add Items to Global Hash
        *******************************************************************/
        internal bool AddItemToGlobalHash()
        {
            // True only when a row was added and the folder's table is held in the shared map.
            bool blnSuccess = false;
            DataTable dtabFolderItems = null;   //Local file table for the corresponding folder
            // Hashtable.Contains throws for a null key. A contact without a Q6748 value therefore
            // ends in the catch, returns false and adds no row.
            try
            {
                //If the folder Id already exists, then simply update the table
                if (EdbFolder.hshFidDatatableMap.Contains(strFolderId))
                {
                    // The folder already has a table, so the new row is appended to it. Earlier
                    // contacts of the same folder keep their rows in that shared table.
                    dtabFolderItems = (DataTable)EdbFolder.hshFidDatatableMap[strFolderId];
                    blnSuccess = SetDatatableValues(ref dtabFolderItems);
                    if (blnSuccess)
                    {
                        // Stores the same reference back, keeping the map entry on the updated
                        // table.
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
                //Create a datatable for the folder
                else
                {
                    // First contact seen for this folder: a new table gets its columns before the
                    // row is added. It is stored only if both steps succeed, so after a failed
                    // first attempt the next contact of the folder starts a fresh table.
                    dtabFolderItems = new DataTable();
                    blnSuccess = InitializeDatatable(ref dtabFolderItems);
                    if (blnSuccess)
                    {
                        blnSuccess = SetDatatableValues(ref dtabFolderItems);
                    }
                    if (blnSuccess)
                    {
                        EdbFolder.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return blnSuccess;
        }

        /*******************************************************************
        *  Method      : InitializeDatatable
        *  Description : Method to add the columns of the folder item table
        *******************************************************************/
        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool blnSuccess = false;
            try
            {
                // Columns.Add with only a name creates string columns. The names must match those
                // SetDatatableValues writes, or the row assignment throws. Calling this twice on
                // one table throws on the duplicate names and returns false.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Display Name");
                p_dtabFolderItems.Columns.Add("First Name");
                p_dtabFolderItems.Columns.Add("Middle Name");
                p_dtabFolderItems.Columns.Add("Last Name");
                p_dtabFolderItems.Columns.Add("Email Address 1");
                p_dtabFolderItems.Columns.Add("Company");
                p_dtabFolderItems.Columns.Add("Profession");
                p_dtabFolderItems.Columns.Add("Folder Id");
                blnSuccess = true;
            }
            catch(Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blnSuccess;
        }

        /*******************************************************************
        *  Method      : SetDatatableValues
        *  Description : Method to add the contact as a row of the
        *                folder item table
        *******************************************************************/
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool blnSuccess = false;
            try
            {
                // NewRow only builds a row with this table's schema. The row joins the table at
                // Rows.Add, so a failing assignment before that leaves the table unchanged.
                DataRow objDataRow = p_dtabFolderItems.NewRow();
                objDataRow["Display Name"] = strDisplayName;
                objDataRow["First Name"] = FirstName;
                objDataRow["Middle Name"] = strMiddleName;
                objDataRow["Last Name"] = strLastName;
                objDataRow["Email Address 1"] = Email1Address;
                objDataRow["Company"] = Companies;
                objDataRow["Profession"] = strProfession;
                objDataRow["Id"] = strContactId;
                objDataRow["Folder Id"] = strFolderId;
                // Date is written only when strDate is non-null. The constructor sets it to an
                // empty string, so without a parsed T39 the column gets empty text.
                if (strDate != null)
                {
                    objDataRow["Date"] = strDate;
                }
                objDataRow["Type"] = strType;
                // Success is reported only after Rows.Add completes. Any exception is logged, and
                // false is returned.
                p_dtabFolderItems.Rows.Add(objDataRow);
                blnSuccess = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blnSuccess;
        }
        #endregion
    }
}
