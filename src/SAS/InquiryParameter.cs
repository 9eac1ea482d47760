/*
 * Turns a raw byte buffer into a tree of described parameters. GetParameters has the given XStruct
 * translate the bytes under a named layout. ParseXField then copies each resulting XField into an
 * InquiryParameter and recurses into nested fields, so the output has the same shape as the field
 * tree.
 */
using System.Collections.Generic;
using ObsaTec.Translation;

namespace ObsaTec.SAS
{
    public class InquiryParameter
    {
        public XRange Range { get; set; }
        public int BitLength { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }

        public byte[] RawValue { get; set; }
        public string FormattedValue { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Holds the child parameters of a field that has nested fields. It stays null, not empty,
        /// when the source field has none.
        /// </summary>
        public InquiryParameter[] Substruct { get; set; }

        public InquiryParameter()
        {
        }

        /// <summary>
        /// Exceptions from the translation reach the caller unchanged. On success the list has one
        /// entry per top-level field, in the order TranslateStruct returned them.
        /// </summary>
        public static List<InquiryParameter> GetParameters(byte[] data, string name, XStruct xStruct)
        {
            List<XField> fields;

            try
            {
                fields = xStruct.TranslateStruct(name,data,false);
            }
            catch (System.Exception)
            {
                throw;
            }

            List<InquiryParameter> ret = new List<InquiryParameter>(fields.Count);

            for (int c = 0; c < fields.Count; c++)
            {
                ret.Add(ParseXField(fields[c]));
            }

            return ret;
        }

        static InquiryParameter ParseXField(XField field)
        {
            InquiryParameter ip = new InquiryParameter();

            ip.Description = field.Description;
            // The bit length is computed from the same range that is stored in Range, so the two
            // agree when the object is built.
            ip.BitLength = field.Range.GetBitSize();
            ip.Name = field.Name;
            ip.Range = field.Range;
            ip.Type = field.Type;
            ip.RawValue = field.RawValue;
            ip.FormattedValue = field.Value;
            
            if(field.Substruct != null && field.Substruct.Length > 0)
            {
                List<InquiryParameter> substruct = new List<InquiryParameter>(field.Substruct.Length);

                for (int c = 0; c < field.Substruct.Length; c++)
                {
                    substruct.Add(ParseXField(field.Substruct[c]));
                }

                ip.Substruct = substruct.ToArray();
            }

            return ip;
        }
    }
}
