/*
 * Finds a parameter's address from its display name within a component description.
 * GetParameterAddress walks prm_info_list and, for each entry, expands the name template for every
 * x and y index that the address template uses. Labels are substituted as padded numbers,
 * ChannelNameParser.ToAlphabet text or offset numbers. When an expanded name equals prmName, the
 * {x} and {y} slots of the address template are filled with the zero-based indices. The first
 * match ends the search, and the address is returned through the ref prmAddr with true only when
 * one was found.
 */
using System.Collections.Generic;
using System.Linq;

namespace Designer
{
    namespace Common
    {
        /// <summary>
        /// The class holds no state, and its single method is static.
        /// </summary>
        internal class ParameterGetter
        {
            #region パブリックメソッド
            // パラメータ名から必要なパラメータアドレスを取得する
            public static bool GetParameterAddress(ref string prmAddr, string prmName, Dictionary<string, object> cptInfo)
            {
                // cpt_address and prm_info_list are required, and a blank name is rejected at once
                // because it cannot match.
                if (prmName == "" || !cptInfo.ContainsKey("cpt_address") || !cptInfo.ContainsKey("prm_info_list"))
                {
                    return false;
                }
                string cptAddr = cptInfo["cpt_address"].ToString();
                // The list must be a List<object>, and any other type returns false.
                List<object> prmInfo = cptInfo["prm_info_list"] as List<object>;
                if (prmInfo == null)
                {
                    return false;
                }
                for (int k = 0; k < prmInfo.Count(); k++)
                {
                    // A single entry that is not a dictionary aborts the whole search with false,
                    // even if a later entry would match.
                    Dictionary<string, object> prm = prmInfo[k] as Dictionary<string, object>;
                    if (prm == null)
                    {
                        return false;
                    }

                    // Entries missing any of these four keys are skipped. An entry that passes
                    // must also carry prm_x_offset and prm_y_offset, because they are read below,
                    // and all four values must be integer text for int.Parse.
                    if (prm.ContainsKey("prm_name") && prm.ContainsKey("prm_address") && prm.ContainsKey("prm_x_num") && prm.ContainsKey("prm_y_num"))
                    {
                        string prmNameTemplate = (prm["prm_name"]).ToString();
                        // The template is prefixed with the component address and a slash, so a
                        // match yields a full address.
                        string prmAddrTemplate = cptAddr + "/" + (prm["prm_address"]).ToString();
                        int xNum = int.Parse((prm["prm_x_num"]).ToString());
                        int yNum = int.Parse((prm["prm_y_num"]).ToString());
                        int offsetXNum = int.Parse((prm["prm_x_offset"]).ToString());
                        int offsetYNum = int.Parse((prm["prm_y_offset"]).ToString());

                        // ChannelComponentのように、x,y座標を持つ
                        if (prmAddrTemplate.Contains("{x}") && prmAddrTemplate.Contains("{y}"))
                        {
                            // Number labels are zero-padded to the digit count of the total, so
                            // with 16 channels index 0 becomes '01' under {x+1}, while with 8
                            // channels it stays '1'.
                            int xFigure = xNum.ToString().Length;
                            int yFigure = yNum.ToString().Length;

                            for (int x = 0; x < xNum; x++)
                            {
                                for (int y = 0; y < yNum; y++)
                                {
                                    // Slashes in the name template become spaces before comparing,
                                    // so prmName must use spaces where the template has '/'.
                                    string paramName = prmNameTemplate.Replace("/", " ");
                                    // Only one x label style is applied, tested in this order, and
                                    // a template mixing styles keeps the later ones unreplaced.
                                    if (paramName.Contains("{x+1}"))
                                    {
                                        paramName = paramName.Replace("{x+1}", (x + 1).ToString().PadLeft(xFigure, '0').ToUpper());
                                    }
                                    else if (paramName.Contains("{x:alphabet}"))
                                    {
                                        paramName = paramName.Replace("{x:alphabet}", ChannelNameParser.ToAlphabet(x));
                                    }
                                    else if (paramName.Contains("{x:alphabet_lower}"))
                                    {
                                        paramName = paramName.Replace("{x:alphabet_lower}", ChannelNameParser.ToAlphabet(x).ToLower());
                                    }
                                    else if (paramName.Contains("{x+offset}"))
                                    {
                                        // The offset is added to the zero-based index, so offset 1
                                        // and x 0 give '1', still padded to the digit count of
                                        // xNum.
                                        paramName = paramName.Replace("{x+offset}", (x + offsetXNum).ToString().PadLeft(xFigure, '0').ToUpper());
                                    }

                                    // yのラベルを置換
                                    if (paramName.Contains("{y+1}"))
                                    {
                                        paramName = paramName.Replace("{y+1}", (y + 1).ToString().PadLeft(yFigure, '0').ToUpper());
                                    }
                                    else if (paramName.Contains("{y:alphabet}"))
                                    {
                                        paramName = paramName.Replace("{y:alphabet}", ChannelNameParser.ToAlphabet(y));
                                    }
                                    else if (paramName.Contains("{y:alphabet_lower}"))
                                    {
                                        paramName = paramName.Replace("{y:alphabet_lower}", ChannelNameParser.ToAlphabet(y).ToLower());
                                    }
                                    else if (paramName.Contains("{y+offset}"))
                                    {
                                        paramName = paramName.Replace("{y+offset}", (y + offsetYNum).ToString().PadLeft(yFigure, '0').ToUpper());
                                    }

                                    // 取得したいパラメータだったら
                                    if (prmName == paramName)
                                    {
                                        // The address uses the zero-based indices, not the label,
                                        // so a name matched by {x+1} as '03' fills {x} with 2.
                                        string addrWithX = prmAddrTemplate.Replace("{x}", x.ToString());
                                        prmAddr = addrWithX.Replace("{y}", y.ToString());
                                        // This leaves only the y loop, and the check below then
                                        // leaves the x loop.
                                        break;
                                    }
                                }

                                // 見つかっていると、抜ける
                                if (prmAddr != "" && prmName != "")
                                {
                                    // The caller is expected to pass prmAddr empty, because any
                                    // non-empty value is taken as a match here and ends the loops.
                                    break;
                                }
                            }
                        }
                        // ChannelComponentのようにx座標だけ持つ
                        else if (prmAddrTemplate.Contains("{x}") && !prmAddrTemplate.Contains("{y}"))
                        {
                            // Only {x} appears in the address, so y labels in the name stay
                            // unreplaced and yNum is not used.
                            int xFigure = xNum.ToString().Length;

                            for (int x = 0; x < xNum; x++)
                            {
                                string paramName = prmNameTemplate.Replace("/", " ");
                                if (paramName.Contains("{x+1}"))
                                {
                                    paramName = paramName.Replace("{x+1}", (x + 1).ToString().PadLeft(xFigure, '0').ToUpper());
                                }
                                else if (paramName.Contains("{x:alphabet}"))
                                {
                                    paramName = paramName.Replace("{x:alphabet}", ChannelNameParser.ToAlphabet(x));
                                }
                                else if (paramName.Contains("{x:alphabet_lower}"))
                                {
                                    paramName = paramName.Replace("{x:alphabet_lower}", ChannelNameParser.ToAlphabet(x).ToLower());
                                }
                                else if (paramName.Contains("{x+offset}"))
                                {
                                    paramName = paramName.Replace("{x+offset}", (x + offsetXNum).ToString().PadLeft(xFigure, '0').ToUpper());
                                }

                                // 取得したいパラメータだったら
                                if (prmName == paramName)
                                {
                                    prmAddr = prmAddrTemplate.Replace("{x}", x.ToString());
                                    break;
                                }
                            }
                        }
                        // y座標だけ持つ
                        else if (!prmAddrTemplate.Contains("{x}") && prmAddrTemplate.Contains("{y}"))
                        {
                            // Only {y} appears in the address, so x labels in the name stay
                            // unreplaced and xNum is not used.
                            int yFigure = yNum.ToString().Length;

                            for (int y = 0; y < yNum; y++)
                            {
                                string paramName = prmNameTemplate.Replace("/", " ");
                                if (paramName.Contains("{y+1}"))
                                {
                                    paramName = paramName.Replace("{y+1}", (y + 1).ToString().PadLeft(yFigure, '0').ToUpper());
                                }
                                else if (paramName.Contains("{y:alphabet}"))
                                {
                                    paramName = paramName.Replace("{y:alphabet}", ChannelNameParser.ToAlphabet(y));
                                }
                                else if (paramName.Contains("{y:alphabet_lower}"))
                                {
                                    paramName = paramName.Replace("{y:alphabet_lower}", ChannelNameParser.ToAlphabet(y).ToLower());
                                }
                                else if (paramName.Contains("{y+offset}"))
                                {
                                    paramName = paramName.Replace("{y+offset}", (y + offsetYNum).ToString().PadLeft(yFigure, '0').ToUpper());
                                }

                                // 取得したいパラメータだったら
                                if (prmName == paramName)
                                {
                                    prmAddr = prmAddrTemplate.Replace("{y}", y.ToString());
                                    break;
                                }
                            }
                        }
                        // 座標情報を持っていない
                        else
                        {
                            // With no index slots the template name is compared once as it stands,
                            // and the address template is returned unchanged.
                            string paramName = prmNameTemplate.Replace("/", " ");

                            // 取得したいパラメータだったら
                            if (prmName == paramName)
                            {
                                prmAddr = prmAddrTemplate;
                            }
                        }

                        // 見つかっていると、抜ける
                        if (prmAddr != "")
                        {
                            // Stops at the first entry that produced an address, so earlier
                            // entries take precedence over later ones with the same name.
                            break;
                        }
                    }
                }
                
                // Count() counts the string's characters through LINQ, and zero means no entry
                // matched.
                if(prmAddr.Count() <= 0)
                {
                    return false;
                }

                return true;
            }
            #endregion パブリックメソッド
        }
    }
}
