/*
 * Holds name and description strings for five relay models, grouped in the nested CInfo and
 * reached through the m_cInfo field. Each model has one name slot and one info slot, so CInfo
 * carries ten string properties, each backed by a private field. The class only stores these
 * values and does no validation. Callers set and read them directly, and every string stays null
 * until its setter runs.
 */
using SaftyRelay8901.Database;

namespace SaftyRelay8901.ODM_Info
{
    public class COdmCfgInfo
    {
        /// <summary>
        /// Created with the outer object, so m_cInfo is non-null from construction. Because it is a
        /// public field, a caller can still replace it or set it to null, and every reader then
        /// sees the replacement.
        /// </summary>
        public CInfo m_cInfo = new CInfo();

        /// <summary>
        /// CInfo has no base class and its setters raise no change notification, so a view bound to
        /// these properties will not refresh on its own after a value is assigned.
        /// </summary>
        public class CInfo
        {
            /// <summary>
            /// Each backing field pairs with the public property just below it. The getter and
            /// setter pass the value straight through, so null or empty strings are kept as given.
            /// </summary>
            private string _NameOfCZSR89012A;
            /// <summary>
            /// 信息显示框中的型号名称
            /// </summary>
            public string NameOfCZSR89012A
            {
                get
                {
                    return this._NameOfCZSR89012A;
                }
                set
                {
                    this._NameOfCZSR89012A = value;
                }
            }

            private string _InfoOfCZSR89012A;
            /// <summary>
            /// 信息显示框中的型号信息
            /// </summary>
            public string InfoOfCZSR89012A
            {
                get
                {
                    return this._InfoOfCZSR89012A;
                }
                set
                {
                    this._InfoOfCZSR89012A = value;
                }
            }

            /// <summary>
            /// The 4S slots are separate from the plain-model slots above. Setting NameOfCZSR89012A
            /// leaves NameOfCZSR89012A4S untouched, and the two can hold different text.
            /// </summary>
            private string _NameOfCZSR89012A4S;
            /// <summary>
            /// 信息显示框中的型号名称
            /// </summary>
            public string NameOfCZSR89012A4S
            {
                get
                {
                    return this._NameOfCZSR89012A4S;
                }
                set
                {
                    this._NameOfCZSR89012A4S = value;
                }
            }

            

            private string _InfoOfCZSR89012A4S;
            /// <summary>
            /// 信息显示框中的型号信息
            /// </summary>
            public string InfoOfCZSR89012A4S
            {
                get
                {
                    return this._InfoOfCZSR89012A4S;
                }
                set
                {
                    this._InfoOfCZSR89012A4S = value;
                }
            }

            private string _NameOfCZSR89022A;
            /// <summary>
            /// 信息显示框中的型号名称
            /// </summary>
            public string NameOfCZSR89022A
            {
                get
                {
                    return this._NameOfCZSR89022A;
                }
                set
                {
                    this._NameOfCZSR89022A = value;
                }
            }

            private string _InfoOfCZSR89022A;
            /// <summary>
            /// 信息显示框中的型号信息
            /// </summary>
            public string InfoOfCZSR89022A
            {
                get
                {
                    return this._InfoOfCZSR89022A;
                }
                set
                {
                    this._InfoOfCZSR89022A = value;
                }
            }
            private string _NameOfCZSR89022A4S;
            /// <summary>
            /// 信息显示框中的型号名称
            /// </summary>
            public string NameOfCZSR89022A4S
            {
                get
                {
                    return this._NameOfCZSR89022A4S;
                }
                set
                {
                    this._NameOfCZSR89022A4S = value;
                }
            }

            private string _InfoOfCZSR89022A4S;
            /// <summary>
            /// 信息显示框中的型号信息
            /// </summary>
            public string InfoOfCZSR89022A4S
            {
                get
                {
                    return this._InfoOfCZSR89022A4S;
                }
                set
                {
                    this._InfoOfCZSR89022A4S = value;
                }
            }

            /// <summary>
            /// The CZSR85012A4S pair is the only 85-series entry, and it has no plain-model
            /// counterpart in this class.
            /// </summary>
            private string _NameOfCZSR85012A4S;
            /// <summary>
            /// 信息显示框中的型号名称
            /// </summary>
            public string NameOfCZSR85012A4S
            {
                get
                {
                    return this._NameOfCZSR85012A4S;
                }
                set
                {
                    this._NameOfCZSR85012A4S = value;
                }
            }

            private string _InfoOfCZSR85012A4S;
            /// <summary>
            /// 信息显示框中的型号信息
            /// </summary>
            public string InfoOfCZSR85012A4S
            {
                get
                {
                    return this._InfoOfCZSR85012A4S;
                }
                set
                {
                    this._InfoOfCZSR85012A4S = value;
                }
            }
        }
    }
}
