/*
 * Shows message boxes through the host window by calling ConnectorInterface.get with
 * main_window_show_message_box. Each method builds one dictionary holding message_type and
 * message_text and puts it in a list. It passes that list by ref, and the same list comes back
 * holding the reply. Overloads that only display a box return whether the call succeeded. The
 * others read message_result and message_show_again from the first reply row and report false when
 * the call, the row, a key or a parse fails.
 */
using System.Collections.Generic;
using Designer.Connector;

namespace Designer
{
    namespace Common
    {
        /// <summary>
        /// Every method is static and builds a fresh request on each call, so no state carries over
        /// between dialogs.
        /// </summary>
        internal class MessageBoxController
        {
            /// <summary>
            /// 質問メッセージを表示し、ボタンの選択結果を返します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <param name="result">[out] ボタンの選択結果(okはtrue, cancelはfalse)</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowQuestion(string msg, ref bool result)
            {
                // The request travels in the ref list, not in the condition dictionary, which is
                // always empty in this class.
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "question");
                info.Add("message_text", msg);
                message.Add(info);

                // If the host call fails no answer is available, and result keeps whatever value
                // the caller passed in.
                if (!ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message))
                {
                    return false;
                }

                // An empty reply list is treated as a failed dialog, not as a cancel.
                if (0 >= message.Count)
                {
                    return false;
                }

                info = message[0];

                if (!info.ContainsKey("message_result"))
                {
                    return false;
                }

                int tmpResult = 0;
                // message_result may come back as any type. It is turned into text and parsed, so
                // both a boxed 1 and the string '1' are accepted.
                if (!int.TryParse(info["message_result"].ToString(), out tmpResult))
                {
                    return false;
                }

                // Any nonzero number counts as OK and zero counts as cancel.
                result = tmpResult == 0 ? false : true;
                return true;
            }

            /// <summary>
            /// 質問メッセージを表示し、ボタンの選択結果を返します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <param name="result">[out] ボタンの選択結果(okはtrue, cancelはfalse)</param>
            /// <param name="isShowAgain">[out] 次回から表示しない設定</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowQuestion(string msg, ref bool result, ref bool isShowAgain)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "question");
                info.Add("message_text", msg);
                // The key is sent with false and must be present in the reply, where it is read
                // back as the option's value.
                info.Add("message_show_again", false);
                message.Add(info);

                if (!ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message))
                {
                    return false;
                }

                if (0 >= message.Count)
                {
                    return false;
                }

                info = message[0];

                // Both keys are required, and if either is missing neither output is changed.
                if (!info.ContainsKey("message_result") || !info.ContainsKey("message_show_again"))
                {
                    return false;
                }

                int tmpResult = 0;
                if (!int.TryParse(info["message_result"].ToString(), out tmpResult))
                {
                    return false;
                }

                // bool.TryParse accepts 'True' or 'False' in any letter case, which is what a
                // boxed bool's ToString gives. On failure it sets isShowAgain to false before the
                // method returns false, while result stays unchanged.
                if(!bool.TryParse(info["message_show_again"].ToString(), out isShowAgain))
                {
                    return false;
                }

                // result is written only after both parses have succeeded.
                result = tmpResult == 0 ? false : true;
                return true;
            }

            /// <summary>
            /// 情報メッセージを表示します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowInformation(string msg)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "information");
                info.Add("message_text", msg);
                message.Add(info);

                // No reply is read, so the return value only tells whether the host call
                // succeeded.
                return ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message);
            }

            /// <summary>
            /// 情報メッセージを表示し、表示オプションの結果を返します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <param name="isShowAgain">[out] 次回から表示しない設定</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowInformation(string msg, ref bool isShowAgain)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "information");
                info.Add("message_text", msg);
                // Unlike ShowQuestion, this overload reads no button result from the reply, only
                // the option flag.
                info.Add("message_show_again", false);
                message.Add(info);

                if (!ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message))
                {
                    return false;
                }

                if (0 >= message.Count)
                {
                    return false;
                }

                info = message[0];

                // A reply without the option key counts as failure even though the box was shown.
                if (!info.ContainsKey("message_show_again"))
                {
                    return false;
                }

                // On a failed parse TryParse still sets isShowAgain to false, although the method
                // reports failure.
                if (!bool.TryParse(info["message_show_again"].ToString(), out isShowAgain))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 警告メッセージを表示します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowWarning(string msg)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "warning");
                info.Add("message_text", msg);
                message.Add(info);

                // Same shape as ShowInformation, differing only in the message_type value
                // 'warning'.
                return ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message);
            }

            /// <summary>
            /// 警告メッセージを表示し、表示オプションの結果を返します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <param name="isShowAgain">[out] 次回から表示しない設定</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowWarning(string msg, ref bool isShowAgain)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "warning");
                info.Add("message_text", msg);
                // Same request as the information overload with the option, apart from
                // message_type.
                info.Add("message_show_again", false);
                message.Add(info);

                if (!ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message))
                {
                    return false;
                }

                if (0 >= message.Count)
                {
                    return false;
                }

                info = message[0];

                if (!info.ContainsKey("message_show_again"))
                {
                    return false;
                }

                // As in the other option overloads, isShowAgain is false after a failed parse.
                if (!bool.TryParse(info["message_show_again"].ToString(), out isShowAgain))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// エラーメッセージを表示します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowError(string msg)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "error");
                info.Add("message_text", msg);
                message.Add(info);

                // Only the success of the host call is returned, and nothing from the reply is
                // examined.
                return ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message);
            }

            /// <summary>
            /// エラーメッセージを表示し、表示オプションの結果を返します。
            /// </summary>
            /// <param name="msg">[in] メッセージ</param>
            /// <param name="isShowAgain">[out] 次回から表示しない設定</param>
            /// <returns>処理結果が成功ならtrue, 失敗ならfalse</returns>
            public static bool ShowError(string msg, ref bool isShowAgain)
            {
                List<Dictionary<string, object>> message = new List<Dictionary<string, object>>();
                Dictionary<string, object> info = new Dictionary<string, object>();

                info.Add("message_type", "error");
                info.Add("message_text", msg);
                // The option key is sent with false and read back from the reply below.
                info.Add("message_show_again", false);
                message.Add(info);

                if (!ConnectorInterface.get("main_window_show_message_box", new Dictionary<string, object>(), ref message))
                {
                    return false;
                }

                if (0 >= message.Count)
                {
                    return false;
                }

                info = message[0];

                if (!info.ContainsKey("message_show_again"))
                {
                    return false;
                }

                // A failed parse sets isShowAgain to false and makes the method return false.
                if (!bool.TryParse(info["message_show_again"].ToString(), out isShowAgain))
                {
                    return false;
                }

                return true;
            }
        }
    }
}
