/*
 * Defines nested attribute classes that tag types and members with layout metadata: a page number
 * with an optional name, a page length, a struct length, and, for properties or fields, a start
 * index, a byte length and a name. Each attribute keeps its constructor arguments in private
 * fields and exposes them only through getter methods, so the values are fixed once the attribute
 * is applied.
 */
using System;

namespace ObsaTec
{
    public class CustomAttributes
    {
        public CustomAttributes()
        {
        }

        /// <summary>
        /// AllowMultiple lets one class or struct carry several page numbers, while the other
        /// attributes here allow at most one per target.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
        public class PageID : System.Attribute
        {
            /// <summary>
            /// Name is the only settable member and is given as a named argument where the
            /// attribute is applied, separate from the page number.
            /// </summary>
            public string Name { get; set; }
            private int _pageNum;
            public PageID(int pageNum)
            {
                _pageNum = pageNum;
            }

            public int GetPageNumber()
            {
                return _pageNum;
            }
        }

        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct )]
        public class PageLength : System.Attribute
        {
            private int _len;
            public PageLength(int length)
            {
                _len = length;
            }

            public int GetLength()
            {
                return _len;
            }
        }

        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
        public class StructLength : System.Attribute
        {
            private int _len;
            public StructLength(int length)
            {
                _len = length;
            }

            public int GetLength()
            {
                return _len;
            }
        }

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
        public class DataField: System.Attribute
        {
            private int _idx;
            private int _len;
            private string _name;
            /// <summary>
            /// startIndex and lengthInBytes are stored exactly as given, with no range or sign
            /// checks.
            /// </summary>
            public DataField( int startIndex, int lengthInBytes, string name)
            {
                _idx = startIndex;
                _len = lengthInBytes;
                _name = name;
            }

            public int GetIndex()
            {
                return _idx;
            }

            public int GetLength()
            {
                return _len;
            }

            public string GetName()
            {
                return _name;
            }
        }
    }
}
