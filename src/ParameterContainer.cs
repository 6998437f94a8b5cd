/*
 * Wraps one parameter's dictionary and exposes its prmAddr, prmDef, prmValue and prmKind entries
 * as properties. BaseAddress, X and Y come from splitAddress, which the base class always fails,
 * so they give '' and -1 unless a subclass splits the address. ParameterContainerDME splits
 * 'base:x:y' and compares parameter names by the part of the base after its first two '/'
 * segments. The dictionary is held by reference, so reads and writes go straight to the caller's
 * object.
 */
using System.Collections.Generic;
using System.Linq;

namespace Designer
{
    namespace Common
    {
        // パラメータ(DMEも含める)
        abstract class ParameterContainer
        {
            #region プロパティ
            // 'prmAddr'を返す
            public string Address
            {
                get
                {
                    // A missing key yields an empty string rather than null, which the DME split
                    // then rejects because it does not have three parts.
                    if (m_prm.ContainsKey("prmAddr"))
                    {
                        return m_prm["prmAddr"].ToString();
                    }
                    return "";
                }
            }

            // obj内のprmAddrを':'で分割して、ベースアドレス(x,yを除く)を返す
            public string BaseAddress
            {
                get
                {
                    string baseAddr = "";
                    int x = 0;
                    int y = 0;
                    // BaseAddress, X and Y each split the address again on every read, and nothing
                    // is cached.
                    if (splitAddress(ref baseAddr, ref x, ref y, Address))
                    {
                        return baseAddr;
                    }
                    return "";
                }
            }

            // obj内のprmAddrを':'で分割して、Xの値を返す
            public int X
            {
                get
                {
                    string baseAddr = "";
                    int x = 0;
                    int y = 0;
                    if (splitAddress(ref baseAddr, ref x, ref y, Address))
                    {
                        return x;
                    }
                    // -1 marks an address that could not be split, which distinguishes it from a
                    // parsed 0.
                    return -1;
                }
            }

            // obj内のprmAddrを':'で分割して、Yの値を返す
            public int Y
            {
                get
                {
                    string baseAddr = "";
                    int x = 0;
                    int y = 0;
                    if (splitAddress(ref baseAddr, ref x, ref y, Address))
                    {
                        return y;
                    }
                    return -1;
                }
            }

            // obj内の'prmDef'を返す
            public object DefaultValue
            {
                get
                {
                    if (m_prm.ContainsKey("prmDef"))
                    {
                        return m_prm["prmDef"];
                    }
                    return null;
                }
            }

            // obj内の'prmValue'を返す
            public object Value
            {
                get
                {
                    if (m_prm.ContainsKey("prmValue"))
                    {
                        return m_prm["prmValue"];
                    }
                    return null;
                }

                // Adds prmValue when it is absent, so setting a value on a parameter without one
                // creates the entry in the shared dictionary.
                set
                {
                    if (m_prm.ContainsKey("prmValue"))
                    {
                        m_prm["prmValue"] = value;
                    }
                    else
                    {
                        m_prm.Add("prmValue", value);
                    }
                }
            }

            // obj内の'prmKind'を返す
            public string Kind
            {
                get
                {
                    if (m_prm.ContainsKey("prmKind"))
                    {
                        return m_prm["prmKind"].ToString();
                    }
                    return "";
                }
            }

            // パラメータ情報
            public Dictionary<string, object> Info
            {
                get
                {
                    // Returns the stored dictionary itself, so edits made through Info change this
                    // parameter.
                    return m_prm;
                }
            }
            #endregion プロパティ

            #region コンストラクタ
            public ParameterContainer(Dictionary<string, object> prm)
            {
                m_prm = prm;
            }
            #endregion コンストラクタ

            #region メソッド
            /// <summary>
            /// The base version reports failure, and subclasses override it to fill baseAddr, x and
            /// y.
            /// </summary>
            protected virtual bool splitAddress(ref string baseAddr, ref int x, ref int y, string prmAddr)
            {
                return false;
            }

            /// <summary>
            /// The base version treats no name as equal.
            /// </summary>
            public virtual bool isEqualParameterName(string baseAddr)
            {
                return false;
            }
            #endregion メソッド

            #region メンバ変数
            private Dictionary<string, object> m_prm;
            #endregion メンバ変数
        }

        // パラメータ(DMEのprmAddrの処理が違うので作成)
        class ParameterContainerDME : ParameterContainer
        {
            #region コンストラクタ
            public ParameterContainerDME(Dictionary<string, object> prm) : base(prm)
            {
            }
            #endregion コンストラクタ

            #region メソッド
            /// <summary>
            /// The address 'a/b/c:2:3' gives base 'a/b/c', x 2 and y 3.
            /// </summary>
            protected override bool splitAddress(ref string baseAddr, ref int x, ref int y, string prmAddr)
            {
                // ':'で分割したものの数が正しくないものは処理対象外
                string[] words = prmAddr.Split(':');
                if (words.Count() != 3)
                {
                    return false;
                }

                // ':'で分割し、それぞれ格納する
                baseAddr = words[0];
                // Non-numeric parts leave 0 while the split still returns true, so 'a:q:3' gives x
                // 0.
                int.TryParse(words[1], out x);
                int.TryParse(words[2], out y);

                return true;
            }

            // ベースアドレスを'/'で分割して、3つ目以降の文字列が一致するかを比較する
            public override bool isEqualParameterName(string prmAddr)
            {
                string srcBase = "";
                int x = 0;
                int y = 0;

                // The argument is a full address; its x and y are discarded and only its base is
                // compared.
                if (!splitAddress(ref srcBase, ref x, ref y, prmAddr))
                {
                    return false;
                }

                // "/"区切りで分割する
                string[] srcWords = srcBase.Split('/');
                string[] dstWords = BaseAddress.Split('/');

                // 3つ未満なら対象外
                if (srcWords.Count() < 3 || dstWords.Count() < 3)
                {
                    // Bases with fewer than three segments never match, even when they are
                    // identical.
                    return false;
                }

                string srcStr = "";
                string dstStr = "";

                // Segments from the third on are rejoined with '/', so 'dev/1/ch/gain' and
                // 'dev/2/ch/gain' both give 'ch/gain' and match.
                for (int i = 2; i < srcWords.Count(); i++)
                {
                    if (srcStr != "")
                    {
                        srcStr += '/';
                    }
                    srcStr += srcWords[i];
                }

                for (int i = 2; i < dstWords.Count(); i++)
                {
                    if (dstStr != "")
                    {
                        dstStr += '/';
                    }
                    dstStr += dstWords[i];
                }

                return srcStr == dstStr;
            }
            #endregion メソッド
        }
    }
}
