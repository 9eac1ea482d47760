/*
 * Loads a table of drive part-number definitions and fills in a part's attributes from it. A
 * static constructor loads the table once, from a JSON file beside the executable or from an
 * embedded resource, and then appends any extension file. The string constructor normalises the
 * input: it trims it, adds dashes to a 16-character SD number, or maps an OEM number through a
 * fixed dictionary. It then copies the matching entry's fields. If no entry matches, it decodes an
 * 18-character SD number field by field, using the lookup tables at the end of the file. Extension
 * entries are kept in both lists, and adding or updating one rewrites the extension file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Newtonsoft.Json;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.Properties;

namespace ObsaTec.CustomClasses
{
     
    /// <summary>
    /// Newtonsoft honours the DataContract opt-in, so only DataMember properties reach the JSON,
    /// under names such as PART_NUMBER. Json-ignored and IgnoreDataMember members stay in memory
    /// only.
    /// </summary>
    [DataContract]
    public class PartNumber
    {
        /// <summary>
        /// Offsets index the dashed 18-character form. In SDLFOCAM-800G-1H14 the interface code is
        /// "LF" at 2, the NAND character is 'O' at 4, and the ASIC character is 'A' at 6. Capacity
        /// is "800G" at 9, the link-rate character is '1' at 14, and the customer code is "14" at
        /// 16. Positions 8 and 13 hold dashes.
        /// </summary>
        public const int PN_Len = 18;

        public const int PN_Index0 = 0;
        public const int PN_Index1 = 1;

        //Components of the part number
        public const int PN_Interface_Offset = 2;
        public const int PN_Interface_Len = 2;

        public const int PN_NAND_Tech_Offset = 4;

        public const int PN_ASIC_Offset = 6;

        public const int PN_Capacity_Offset = 9;
        public const int PN_Capacity_len = 4;

        public const int PN_Interface_LinkRate_Offset = 14;
        
        public const int PN_CustomerCode_Offset = 16;
        public const int PN_CustomerCode_Len = 2;

        /// <summary>
        /// Both paths are fixed once at type load from the startup folder and application settings.
        /// savePartNumberExt writes back to the extension path.
        /// </summary>
        private static readonly string _PN_DEFINITION = string.Format("{0}\\Resources\\{1}", Application.StartupPath, Settings.Default.PartNumberDefinition);
        private static readonly string _PN_EXT_DEFINITION = string.Format("{0}\\Resources\\{1}", Application.StartupPath, Settings.Default.PartNumberDefinitionExt);
        /// <summary>
        /// _pnList holds every known entry: resource or main-file entries first, then extension
        /// entries. _pn_ext_List holds only the extension entries, which are the ones saved back to
        /// disk.
        /// </summary>
        private static List<PartNumber> _pnList = null;
        private static List<PartNumber> _pn_ext_List = null;

        /// <summary>
        /// Keys are OEM part numbers and values are the matching dashed manufacturer numbers. The
        /// string constructor substitutes the value before lookup.
        /// </summary>
        private static IDictionary<string, string> _oemPN2mfgPN = new Dictionary<string, string>(); //<OEM,MFG>

        private string _actualPartNumber;

        /// <summary>
        /// Holds the text the caller passed in. It is excluded from serialization, so it never
        /// reaches the definition files.
        /// </summary>
        [IgnoreDataMember]
        public string ActualPartNumber
        {
            // Falls back to Part_Number while nothing was assigned, so objects built by
            // deserialization or the copy constructor still return a number.
            get
            {
                if (string.IsNullOrEmpty(_actualPartNumber))
                {
                    return this.Part_Number;
                }
                return _actualPartNumber;
            }

            set
            {
                _actualPartNumber = value;
            }
        }

        [DataMember(Name = "PART_NUMBER")]
        public string Part_Number { get; set; }

        [DataMember(Name = "PRODUCT_NAME")]
        public string Product_Name { get; set; }
        [DataMember(Name = "CAPACITY")]
        public string Capacity { get; set; }
        [DataMember(Name = "CUSTOMER")]
        public string Customer { get; set; }
        [DataMember(Name = "CONTROLLER")]
        public string Controller { get; set; }
        [DataMember(Name = "INTERFACE")]
        public string Interface { get; set; }
        [DataMember(Name = "INTERFACE_SPEED")]
        public string Interface_Speed { get; set; }
        [DataMember(Name = "FORM_FACTOR")]
        public string Form_Factor { get; set; }
        [DataMember(Name = "NAND_VENDOR")]
        public string NAND_Vendor { get; set; }
        [DataMember(Name = "NAND_TYPE")]
        public string NAND_Type { get; set; }
        [DataMember(Name = "BRANCH")]
        public string Branch { get; set; }

        /// <summary>
        /// Set only by _PopulatePartDetails when a number is decoded. Table hits leave it null.
        /// </summary>
        [JsonIgnore]
        public Product ProductInstance { get; set; }

        /// <summary>
        /// True when the number matched a table entry or was decoded from its characters. It stays
        /// false for unknown numbers that cannot be decoded.
        /// </summary>
        [JsonIgnore]
        public bool Initialized { get; set; }

        /// <summary>
        /// Empty when Form_Factor is blank. Otherwise it is the part before ';' or a lone value
        /// containing a double quote.
        /// </summary>
        [JsonIgnore]
        public string Width
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Form_Factor)) return string.Empty;
                return this._GetWidth();
            }
        }

        /// <summary>
        /// Empty when Form_Factor is blank. Otherwise it is the part after ';' or a lone value
        /// containing "MM".
        /// </summary>
        [JsonIgnore]
        public string Thickness
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Form_Factor)) return string.Empty;
                return this._GetThickness();
            }
        }

        [JsonIgnore]
        public string CustomGeneric { get; set; }

        /// <summary>
        /// JSON deserialization in the static constructor builds entries through this constructor.
        /// The string constructor would query _pnList, which is still being built at that point.
        /// </summary>
        public PartNumber()
        {
        }
        
        /// <summary>
        /// Calls _pnList, so the static table must already be loaded. The final ActualPartNumber
        /// assignment stores the untrimmed input and overrides the OEM branch's value.
        /// </summary>
        public PartNumber(string partNumber)
        {
            // Matching is case-insensitive throughout, but only the trimmed text is compared.
            var pn = partNumber.Trim();
            if (_pnList.Any(p => p.Part_Number.Equals(pn, StringComparison.InvariantCultureIgnoreCase)))
            {
                LookUp(pn);
                this.Part_Number = pn;
                this.Initialized = true;
            }
            else
            {
                string newPN = pn;
                // The length check uses PN_CustomerCode_Offset, whose value 16 equals PN_Len minus
                // the two dashes. Only undashed SD numbers of that length are reformatted.
                if (pn.StartsWith("SD", StringComparison.InvariantCultureIgnoreCase) && pn.Length == PN_CustomerCode_Offset && (!pn.Contains('-')))
                {
                    // The second insert counts the dash already added. For example,
                    // SDLFOCAM800G1H14 becomes SDLFOCAM-800G1H14 and then SDLFOCAM-800G-1H14.
                    newPN = newPN.Insert(8, "-");
                    newPN = newPN.Insert(13, "-");                    
                    if(_pnList.Any(p => p.Part_Number.Equals(newPN, StringComparison.InvariantCultureIgnoreCase)))
                    {                        
                        this.LookUp(newPN);
                        // The lookup uses the dashed form, but the stored Part_Number keeps the
                        // caller's undashed text.
                        this.Part_Number = pn;
                        this.Initialized = true;
                    }
                    else
                    {
                        // No table entry exists, so LookUp decodes the dashed 18-character form.
                        // Initialized is then set only if that decoding succeeds.
                        this.LookUp(newPN);
                        this.Part_Number = pn;
                    }
                }
                else if (_oemPN2mfgPN.TryGetValue(pn, out newPN))
                {
                    // Attributes and Part_Number come from the manufacturer number, and
                    // ActualPartNumber briefly keeps the OEM text.
                    LookUp(newPN);
                    this.ActualPartNumber = pn;
                    this.Part_Number = newPN;
                    this.Initialized = true;
                }
                else
                {
                    this.LookUp(pn);
                    this.Part_Number = pn;
                }
            }
            // Part_Number keeps its normalised or mapped form.
            ActualPartNumber = partNumber;
        }

        /// <summary>
        /// Copies the descriptive fields, the product instance and the flag, but not
        /// ActualPartNumber. The copy's ActualPartNumber therefore reports Part_Number. The
        /// ProductInstance reference is shared with the source.
        /// </summary>
        public PartNumber(PartNumber pn)
        {
            this.Part_Number = pn.Part_Number;
            this.Product_Name = pn.Product_Name;
            this.Capacity = pn.Capacity;
            this.Customer = pn.Customer;
            this.Controller = pn.Controller;
            this.Interface = pn.Interface;
            this.Interface_Speed = pn.Interface_Speed;
            this.Form_Factor = pn.Form_Factor;
            this.NAND_Vendor = pn.NAND_Vendor;
            this.NAND_Type = pn.NAND_Type;
            this.Branch = pn.Branch;
            this.CustomGeneric = pn.CustomGeneric;
            this.ProductInstance = pn.ProductInstance;
            this.Initialized = pn.Initialized;
        }

        /// <summary>
        /// Runs once before first use. An exception thrown here surfaces as a
        /// TypeInitializationException, and the type stays unusable for the rest of the process.
        /// </summary>
        static PartNumber()
        {
            // The OEM map is filled before any table is read.
            PopulateMfgPN2OEMPN();
            if (!string.IsNullOrWhiteSpace(_PN_DEFINITION) && File.Exists(_PN_DEFINITION))
            {
                var ext = Path.GetExtension(_PN_DEFINITION);
                // An existing main file must use the .json extension, otherwise loading stops.
                if (ext.Equals(".json", StringComparison.InvariantCultureIgnoreCase))
                {                    
                    using (var reader = new StreamReader(_PN_DEFINITION))
                    {
                        var data = reader.ReadToEnd();                         
                        _pnList =  JsonConvert.DeserializeObject<List<PartNumber>>(data);
                    }
                }
                else
                {
                    throw new Exception(string.Format("{0} not a valid part number definition file.", Settings.Default.PartNumberDefinition));
                }
            }
            else
            {
                // Without a main file on disk, the compiled-in resource JSON supplies the table.
                _pnList = JsonConvert.DeserializeObject<List<PartNumber>>(Resources.part_numbers);
            }
            
            if (!string.IsNullOrWhiteSpace(_PN_EXT_DEFINITION) && File.Exists(_PN_EXT_DEFINITION))
            {
                var ext = Path.GetExtension(_PN_EXT_DEFINITION);
                if (ext.Equals(".json", StringComparison.InvariantCultureIgnoreCase))
                {
                    using (var reader = new StreamReader(_PN_EXT_DEFINITION))
                    {
                        var data = reader.ReadToEnd();
                        _pn_ext_List = JsonConvert.DeserializeObject<List<PartNumber>>(data);
                        // An extension file whose JSON text is "null" deserializes to null, so an
                        // empty list replaces it before appending.
                        if (_pn_ext_List == null)
                        {
                            _pn_ext_List = new List<PartNumber>();
                        }
                        // The same extension objects are placed in both lists, so a change made
                        // through one list shows in the other.
                        _pnList.AddRange(_pn_ext_List);
                    }
                }
            }
            else
            {
                // With no extension file present, an empty list is started so later additions can
                // be saved.
                _pn_ext_List = new List<PartNumber>();
            }
        }

        /// <summary>
        /// Fills the OEM-to-manufacturer map used by the string constructor. Assigning by indexer
        /// means a repeated key would keep its last value.
        /// </summary>
        private static void PopulateMfgPN2OEMPN()
        {
            _oemPN2mfgPN["LK0800GEQNA"] = "SDLFOCAM-800G-1H14";
            _oemPN2mfgPN["LK0400GEQMV"] = "SDLFODAM-400G-1H14";
            _oemPN2mfgPN["LK0200GEQMU"] = "SDLFODAM-200G-1H14";
            _oemPN2mfgPN["VK0480GEQNB"] = "SDLFNDAR-480G-1H14";
            _oemPN2mfgPN["VK0960GEQNC"] = "SDLFNCAR-960G-1H14";
            _oemPN2mfgPN["EK0200GEQND"] = "SDLFODAW-200G-1H14";
            _oemPN2mfgPN["EK0400GEQNE"] = "SDLFODAW-400G-1H14";
            _oemPN2mfgPN["EK0800GEQNF"] = "SDLFOCAW-800G-1H14";
            _oemPN2mfgPN["MN0400FEHCP"] = "SDLKODDM-400G-5C14";
            _oemPN2mfgPN["MN0800FEHCQ"] = "SDLKOCDM-800G-5C14";
            _oemPN2mfgPN["MO1600FEHCR"] = "SDLLOCDM-016T-5C14";
            _oemPN2mfgPN["LN0400FEHDB"] = "SDLKOD6R-400G-5C14";
            _oemPN2mfgPN["LN0800FEHDC"] = "SDLKOC6R-800G-5C14";
            _oemPN2mfgPN["LO1600FEHDD"] = "SDLLOC6R-016T-5C14";
        }

        /// <summary>
        /// Fills every attribute except Part_Number, which the caller sets afterwards. It uses the
        /// first case-insensitive match, so a duplicate further down the list is never read.
        /// </summary>
        private void LookUp(string partNumber)
        {
            
            // The list is scanned twice, once by Any and once by First, with the same predicate.
            if (_pnList.Any(p => p.Part_Number.Equals(partNumber, StringComparison.InvariantCultureIgnoreCase)))
            {
                var pn = _pnList.First(p => p.Part_Number.Equals(partNumber, StringComparison.InvariantCultureIgnoreCase));
                this.Product_Name = pn.Product_Name;
                this.Capacity = pn.Capacity;
                this.Customer = pn.Customer;
                this.Controller = pn.Controller;
                this.Interface = pn.Interface;
                this.Interface_Speed = pn.Interface_Speed;
                this.Form_Factor = pn.Form_Factor;
                this.NAND_Vendor = pn.NAND_Vendor;
                this.NAND_Type = pn.NAND_Type;
                this.Branch = pn.Branch;
                this.Initialized = true;
            }
            else
            {
                this.Product_Name = string.Empty;
                this.Capacity = string.Empty;
                this.Customer = string.Empty;
                this.Controller = string.Empty;
                this.Interface = string.Empty;
                this.Interface_Speed = string.Empty;
                this.Form_Factor = string.Empty;
                this.NAND_Vendor = string.Empty;
                this.NAND_Type = string.Empty;
                this.Branch = string.Empty;
                // Blanking first ensures fields the decoder cannot reach stay empty, not stale.
                this._PopulatePartDetails(partNumber);
            }
        }

        /// <summary>
        /// Form_Factor is taken as "width; thickness" as written by
        /// InterfaceAndFormFactor.getFormFactorString. The width part keeps its trailing
        /// backslash-quote text.
        /// </summary>
        private string _GetWidth()
        {
            string[] ffs = this._ParseFormFactor();
            if (ffs.Length == 2) return ffs[0];
            // A single value counts as a width only if it contains a double quote.
            if (ffs[0].IndexOf('"') >= 0) return ffs[0];
            return string.Empty;
        }

        /// <summary>
        /// Returns the second of two parts, or a single value containing "MM"; that test is
        /// case-sensitive.
        /// </summary>
        private string _GetThickness()
        {
            string[] ffs = this._ParseFormFactor();
            if (ffs.Length == 2) return ffs[1];
            if (ffs[0].IndexOf("MM") >= 0) return ffs[0];
            return string.Empty;
        }

        /// <summary>
        /// Empty entries are removed. A value such as ";x" gives one part, which the callers then
        /// test for quote or MM markers.
        /// </summary>
        private string[] _ParseFormFactor()
        {
            if (Form_Factor.IndexOf(';') >= 0)
                return Form_Factor.Split(";".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
            return new string[] { Form_Factor };
        }

        /// <summary>
        /// Decodes only 18-character numbers starting with uppercase "SD". Any other input returns
        /// the current Initialized value without decoding. Only an unknown interface code forces
        /// false; other unknown codes fall back to "Unknown" values.
        /// </summary>
        private bool _PopulatePartDetails(string partNumber)
        {
            // Stays empty unless the interface type matches one of the three branches below.
            this.Product_Name = string.Empty;
            this.Branch = string.Empty;
            if (partNumber.Length == PartNumber.PN_Len
                && partNumber[0] == 'S' && partNumber[1] == 'D')
            {
                // Everything below depends on the interface code being known. An unknown code
                // leaves the NAND, controller, capacity, speed and customer fields as LookUp
                // blanked them.
                string sInterface = partNumber.Substring(PartNumber.PN_Interface_Offset, PartNumber.PN_Interface_Len);
                Product pd = new Product();
                pd.InterfaceAndFormFactor = InterfaceAndFormFactor.GetItem(sInterface);
                if (pd.InterfaceAndFormFactor != null)
                {
                    this.Form_Factor = pd.InterfaceAndFormFactor.getFormFactorString();
                    this.Interface = pd.InterfaceAndFormFactor.getInterfaceString();

                    // A null NANDTech is checked again further down before reading NANDSize.
                    pd.NANDTech = NANDTechnology.GetItem(partNumber[PartNumber.PN_NAND_Tech_Offset]);
                    if (pd.NANDTech != null)
                    {
                        this.NAND_Type = pd.NANDTech.getNANDTypeString();
                        this.NAND_Vendor = pd.NANDTech.NANDVendor;
                    }
                    else
                    {
                        this.NAND_Type = NANDType.Unknown.ToString();
                        this.NAND_Vendor = "Unknown";
                    }
                    
                    // An unknown ASIC character still yields a description through the unknown
                    // placeholder, so Controller is never left null here.
                    pd.ASIC = ASIC.GetItem(partNumber[PartNumber.PN_ASIC_Offset]);
                    if(pd.ASIC == null)
                    {
                        pd.ASIC = ASIC.GetUnknownASIC();
                    }
                    this.Controller = pd.ASIC.Description;
                    // Capacity is stored only when Product accepts the four characters; otherwise
                    // it is the empty string.
                    if (pd.TryParseCapacity(partNumber.Substring(PartNumber.PN_Capacity_Offset, PartNumber.PN_Capacity_len)))
                    {
                        Capacity = pd.Capacity = partNumber.Substring(PartNumber.PN_Capacity_Offset, PartNumber.PN_Capacity_len);
                    }
                    else
                    {
                        Capacity = "";
                    }
                    // The link-rate name comes from the enum, so a LinkRate value with no name
                    // yields null.
                    pd.InterfaceAndLinkRate = InterfaceAndLinkRate.GetItem(partNumber[PartNumber.PN_Interface_LinkRate_Offset]);
                    if(pd.InterfaceAndLinkRate != null)
                    {
                        this.Interface_Speed = Enum.GetName(typeof(LinkRate), pd.InterfaceAndLinkRate.LinkRate);
                    }
                    else
                    {
                        this.Interface_Speed = LinkRate.Unknown.ToString();
                    }
                    // Customer falls back to "Unknown" when the two-character code is not in the
                    // CustomerCode table.
                    pd.CustomerCode = CustomerCode.GetItem(partNumber.Substring(PartNumber.PN_CustomerCode_Offset, PartNumber.PN_CustomerCode_Len));
                    if (pd.CustomerCode != null)
                    {
                        this.Customer = pd.CustomerCode.Customer;
                    }
                    else
                    {
                        this.Customer = "Unknown";
                    }

                    // Branch and Product_Name depend on the interface type. For SATA the name also
                    // depends on whether the NAND is the _1Znm size and on whether the ASIC
                    // matches the 'L' or 'S' entry.
                    if (pd.InterfaceAndFormFactor.Interfacetype == Interfacetype.SAS)
                    {
                        this.Branch = "Optimus";
                        this.Product_Name = "Optimus";
                    }
                    else if (pd.InterfaceAndFormFactor.Interfacetype == Interfacetype.SATA)
                    {
                        this.Branch = "EVO";
                        if (pd.NANDTech != null && pd.NANDTech.NANDSize == NANDSize._1Znm)
                        {
                            if (pd.ASIC == ASIC.GetItem('L') || pd.ASIC == ASIC.GetItem('S'))
                            {
                                this.Product_Name = ProductNames.Orion;
                            }
                            else
                            {
                                this.Product_Name = ProductNames.Pegasus;
                            }
                        }
                        else
                        {
                            this.Product_Name = ProductNames.CloudSpeed1K;
                        }

                    }
                    else if (pd.InterfaceAndFormFactor.Interfacetype == Interfacetype.PCIE)
                    {
                        this.Product_Name = ProductNames.Voyager;
                        this.Branch = "Voyager";
                    }

                    // The Product object is kept only on success, holding the parsed pieces for
                    // later use.
                    this.Initialized = true;
                    this.ProductInstance = pd;
                }
                else
                {
                    // The flag is cleared explicitly here, so a decode with an unknown interface
                    // reports failure even if the flag was set before.
                    this.Initialized = false;
                }
            }
            return this.Initialized;
        }
        /// <summary>
        /// Returns true whenever Controller names none of the three listed controllers,
        /// case-insensitively; an empty Controller also returns true. Any exception, such as a null
        /// Controller, is reported and gives false.
        /// </summary>
        public bool IsLSIController()
        {
            try
            {
                if (!Controller.Contains("Monet", StringComparison.InvariantCultureIgnoreCase)
                    && !Controller.Contains("Renoir", StringComparison.InvariantCultureIgnoreCase)
                    && !Controller.Contains("Einstein", StringComparison.InvariantCultureIgnoreCase)
                  )
                    return true;
                else
                    return false;
            }
            catch (Exception x) { ExceptionReporter.Print(x); return false; }
        }

        /// <summary>
        /// Lets a PartNumber be passed where a string is expected. A null PartNumber throws a
        /// NullReferenceException here.
        /// </summary>
        public static implicit operator string(PartNumber pn)
        {
            return pn.Part_Number;
        }

        public override string ToString()
        {
            return Part_Number;
        }

        /// <summary>
        /// Builds one list of distinct values per attribute over the whole table, resource and
        /// extension entries alike. Each list keeps first-seen order. Null values are collected
        /// like any other value.
        /// </summary>
        public static PartNumberValues GetPartNumberValues()
        {
            var values = new PartNumberValues();
            foreach (var pn in _pnList)
            {
                if (!values.Products.Contains(pn.Product_Name))
                {
                    values.Products.Add(pn.Product_Name);
                }
                if (!values.Capacities.Contains(pn.Capacity))
                {
                    values.Capacities.Add(pn.Capacity);
                } 
                if (!values.Customers.Contains(pn.Customer))
                {
                    values.Customers.Add(pn.Customer);
                } 
                if (!values.Controllers.Contains(pn.Controller))
                {
                    values.Controllers.Add(pn.Controller);
                } 
                if (!values.Interfaces.Contains(pn.Interface))
                {
                    values.Interfaces.Add(pn.Interface);
                } 
                if (!values.LinkRates.Contains(pn.Interface_Speed))
                {
                    values.LinkRates.Add(pn.Interface_Speed);
                } 
                if (!values.FormFactors.Contains(pn.Form_Factor))
                {
                    values.FormFactors.Add(pn.Form_Factor);
                } 
                if (!values.NANDVendors.Contains(pn.NAND_Vendor))
                {
                    values.NANDVendors.Add(pn.NAND_Vendor);
                } 
                if (!values.NANDTypes.Contains(pn.NAND_Type))
                {
                    values.NANDTypes.Add(pn.NAND_Type);
                }
                if (!values.Banches.Contains(pn.Branch))
                {
                    values.Banches.Add(pn.Branch);
                }
            }

            return values;
        }

        /// <summary>
        /// Replaces the stored fields of an existing extension entry with pn's. It returns Success
        /// only after an entry matching pn's part number is found in the extension list, a match is
        /// also found in _pnList, and the file is saved. Otherwise it returns Failed.
        /// </summary>
        internal static PartNumberAdditionResult updateListAndExtFile(PartNumber pn)
        {
            var result = PartNumberAdditionResult.Failed;
            // Only the first matching extension entry is updated; the outer loop always exits
            // after that.
            for (int i = 0; i < _pn_ext_List.Count; i++)
            {
                if (string.Equals(_pn_ext_List[i].Part_Number, pn.Part_Number, StringComparison.InvariantCultureIgnoreCase))
                {                   
                    updatePartNumber(_pn_ext_List[i], pn);
                    // Scans backwards because extension entries are appended after the resource
                    // entries. The scan therefore reaches the extension copy before any resource
                    // entry with the same number.
                    for (int j = _pnList.Count -1; j >= 0; j--)
                    {
                        if (string.Equals(_pnList[j].Part_Number, pn.Part_Number, StringComparison.InvariantCultureIgnoreCase))
                        {
                            updatePartNumber(_pnList[j], pn);
                            // Saving happens only when both lists held a match.
                            savePartNumberExt();
                            result =PartNumberAdditionResult.Success;
                            break;
                        }
                    }
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Copies the ten data-member fields only. ProductInstance, Initialized, CustomGeneric and
        /// ActualPartNumber are left unchanged.
        /// </summary>
        private static void updatePartNumber(PartNumber dest, PartNumber src)
        {
            dest.Product_Name = src.Product_Name;
            // Copying Part_Number can change the entry's casing to src's, since the match was
            // case-insensitive.
            dest.Part_Number = src.Part_Number;
            dest.Capacity = src.Capacity;
            dest.Controller = src.Controller;
            dest.Customer = src.Customer;
            dest.Interface = src.Interface;
            dest.Interface_Speed = src.Interface_Speed;
            dest.Form_Factor = src.Form_Factor;
            dest.NAND_Vendor = src.NAND_Vendor;
            dest.NAND_Type = src.NAND_Type;
            dest.Branch = src.Branch;
        }

        /// <summary>
        /// Refuses any number already in _pnList, which includes extension entries. It reports the
        /// extension case separately so callers can offer an update instead.
        /// </summary>
        internal static PartNumberAdditionResult addToExtensionFile(PartNumber pn)
        {
            //Check resource part number list
            if (_pnList.Any(p => p.Part_Number.Equals(pn.Part_Number, StringComparison.InvariantCultureIgnoreCase)))
            { 
                //Check extended part number list
                if (_pn_ext_List.Any(p => p.Part_Number.Equals(pn.Part_Number, StringComparison.InvariantCultureIgnoreCase)))
                {                  
                    // Present in both lists, so the number was added earlier as an extension.
                    return PartNumberAdditionResult.PartNumberAlreadyExistsInExtn;
                }
                return PartNumberAdditionResult.PartNumberAlreadyExistsInResource;
            }
            // The same object goes into both lists, so the lookup sees it at once and the file
            // gets it below.
            _pn_ext_List.Add(pn);
            _pnList.Add(pn);
            savePartNumberExt();
            return PartNumberAdditionResult.Success;
        }

        /// <summary>
        /// Rewrites the whole extension file from _pn_ext_List as indented JSON. The file keeps the
        /// extension entries only, never the resource table.
        /// </summary>
        internal static void savePartNumberExt()
        {
            // An existing file is overwritten. A non-json extension raises an error instead of
            // writing.
            if (!string.IsNullOrWhiteSpace(_PN_EXT_DEFINITION) && File.Exists(_PN_EXT_DEFINITION))
            {
                var ext = Path.GetExtension(_PN_EXT_DEFINITION);
                if (ext.Equals(".json", StringComparison.InvariantCultureIgnoreCase))
                {
                    using (var writer = new StreamWriter(_PN_EXT_DEFINITION))
                    {
                        writer.Write(JsonConvert.SerializeObject(_pn_ext_List, Formatting.Indented));
                    }
                }
                else
                {
                    throw new Exception(string.Format("{0} not a valid part number definition file.", Settings.Default.PartNumberDefinitionExt));
                }
            }
            else
            {
                // Creates the file when it does not exist yet, for example on the first addition.
                using (FileStream fs = File.Create(_PN_EXT_DEFINITION))
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        writer.Write(JsonConvert.SerializeObject(_pn_ext_List, Formatting.Indented));
                    }
                }                    
            }
        }

        /// <summary>
        /// True when Product_Name contains "EVO" or one of the three ProductNames values,
        /// case-insensitively. A null Product_Name throws here.
        /// </summary>
        internal bool IsCS1KVarient()
        {
            return Product_Name.Contains("EVO", StringComparison.InvariantCultureIgnoreCase)
                        || Product_Name.Contains(ProductNames.CloudSpeed1K, StringComparison.InvariantCultureIgnoreCase)
                        || Product_Name.Contains(ProductNames.Pegasus, StringComparison.InvariantCultureIgnoreCase)
                        || Product_Name.Contains(ProductNames.Orion, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Holds the per-attribute distinct value lists built by GetPartNumberValues, one public list
    /// per attribute.
    /// </summary>
    public class PartNumberValues
    {
        public IList<string> Products = new List<string>();
        public IList<string> Capacities = new List<string>();
        public IList<string> Customers = new List<string>();
        public IList<string> Controllers = new List<string>();
        public IList<string> Interfaces = new List<string>();
        public IList<string> LinkRates = new List<string>();
        public IList<string> FormFactors = new List<string>();
        public IList<string> NANDVendors = new List<string>();
        public IList<string> NANDTypes = new List<string>();
        public IList<string> Banches = new List<string>();
    }
    #region MFG Part Number
    /// <summary>
    /// Maps the two-character interface code of a manufacturer number to its form factor, product
    /// type and interface type. Instances exist only through the static table, so GetItem is the
    /// only way to get one.
    /// </summary>
    public class InterfaceAndFormFactor
    {
        /// <summary>
        /// The private constructor registers each instance in _keyInstance under its id. A repeated
        /// id would replace the earlier entry.
        /// </summary>
        private InterfaceAndFormFactor(string id, float width, float thickness, ProductType prodType, Interfacetype interfaceType)
        {
            _id = id;
            _width = width;
            _thickness = thickness;
            _prodType = prodType;            
            _interfaceType = interfaceType;
            _keyInstance[id] = this;
        }

        /// <summary>
        /// A zero dimension prints as "Other". Each number is formatted with at most two decimals
        /// and a trailing space. For 2.5 and 9.5 the result is 2.5, two spaces, a backslash, a
        /// quote, then "; 9.5 ", which _ParseFormFactor later splits at ';'.
        /// </summary>
        internal string getFormFactorString()
        {
            string width = Width == 0.0F ? "Other" : string.Format("{0:0.##} ", Width);
            string thick = Thickness == 0.0F ? "Other" : string.Format("{0:0.##} ", Thickness);
            return string.Format("{0} \\\"; {1} ", width, thick);
        }
        internal string getInterfaceString()
        {
            return Enum.GetName(typeof(Interfacetype), Interfacetype);
        }

        public string Id { get { return _id; } }
        public float Width { get { return _width; } }
        public float Thickness { get { return _thickness; } }
        public ProductType ProductType { get { return _prodType; } }
        public Interfacetype Interfacetype { get { return _interfaceType; } }
        
        private string _id;
        private float _width;
        private float _thickness;
        private ProductType _prodType;        
        private Interfacetype _interfaceType;

        /// <summary>
        /// Filled entirely by the static constructor below and read only by GetItem.
        /// </summary>
        private static readonly Dictionary<string, InterfaceAndFormFactor> _keyInstance = new Dictionary<string, InterfaceAndFormFactor>();
        
        /// <summary>
        /// Creating the instances is enough to register them, so the results are not kept. Zero
        /// width or thickness marks an unspecified dimension.
        /// </summary>
        static InterfaceAndFormFactor()
        {
            new InterfaceAndFormFactor("LB", 2.5f, 9.5f, ProductType.Teton, Interfacetype.SAS);
            new InterfaceAndFormFactor("LT", 2.5f, 9.5f, ProductType.Kilimanjaro, Interfacetype.SAS);
            new InterfaceAndFormFactor("LP", 2.5f, 9.5f, ProductType.Kilimanjaro, Interfacetype.PCIE);
            new InterfaceAndFormFactor("LC", 2.5f, 9.5f, ProductType.Kilimanjaro, Interfacetype.PCIE);
            new InterfaceAndFormFactor("LR", 2.5f, 9.5f, ProductType.Kilimanjaro, Interfacetype.PCIE);
            new InterfaceAndFormFactor("LZ", 2.5f, 9.5f, ProductType.Kilimanjaro, Interfacetype.PCIE);            

            new InterfaceAndFormFactor("LE", 1.8f, 5.25f, ProductType.CloudSpeed, Interfacetype.SATA);
            new InterfaceAndFormFactor("LF", 2.5f, 7.00f, ProductType.CloudSpeed, Interfacetype.SATA);
            new InterfaceAndFormFactor("LG", 2.5f, 9.5f, ProductType.CloudSpeed, Interfacetype.SATA);
            new InterfaceAndFormFactor("LH", 0f, 0f, ProductType.CloudSpeed, Interfacetype.SATA);
            
            new InterfaceAndFormFactor("LJ", 1.8f, 5.25f, ProductType.Optimus, Interfacetype.SAS);
            new InterfaceAndFormFactor("LK", 2.5f, 9.25f, ProductType.Optimus, Interfacetype.SAS);
            new InterfaceAndFormFactor("LL", 2.5f, 15f, ProductType.Optimus, Interfacetype.SAS);
            new InterfaceAndFormFactor("LM", 0f, 0f, ProductType.Optimus, Interfacetype.SAS);

            new InterfaceAndFormFactor("LQ", 2.5f, 0.00f, ProductType.XceedIOPS, Interfacetype.SATA);
            new InterfaceAndFormFactor("LD", 0f, 0f, ProductType.XceedIOPS, Interfacetype.SATA);
            new InterfaceAndFormFactor("LU", 0f, 0f, ProductType.XceedIOPS, Interfacetype.SATA);
        }

        /// <summary>
        /// Returns null for an unknown code. Callers check for null and treat it as undecodable.
        /// </summary>
        public static InterfaceAndFormFactor GetItem(string id)
        {
            InterfaceAndFormFactor item = null;
            _keyInstance.TryGetValue(id, out item);
            return item;
        }
    }
    #endregion
}
