/*
 * Static validators for form text: each checks one rule and returns true on success, and on
 * failure shows a popup titled with a localized "System" whose body is typeMessage followed by the
 * rule's message. Messages come from MultiLanguageString, so they follow the language set at call
 * time. A shared static flag allows only one error popup at a time, so if several checks fail
 * before OK is pressed, only the first message is shown, though every failing check still returns
 * false.
 */
using System;
using System.Text.RegularExpressions;
using SWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InputValid : MonoBehaviour
{
    public string _errorMessage { get; private set; }
    static MNPopup _popup;
    static MNPopup.MNPopupAction lu;

    public static bool LanguageValid(string text, string typeMessage)
    {
        var hasNum = new MultiLanguageString(
            "ต้องเป็นตัวหนังสือ ภาษาอังกฤษ หรือ ตัวเลขเท่านั้น",
            "must contain English or Numeric only.",
            "必須僅包含英語或數字。");

        // The * quantifier accepts the empty string, so "" passes; "abc123" passes and "ab c"
        // fails on the space.
        if (!System.Text.RegularExpressions.Regex.IsMatch(text, "^[a-zA-Z0-9]*$"))
        {
            PopupErrorMessage(typeMessage, hasNum.GetByLanguage());
            return false;
        }

        return true;
    }

    public static bool UserNameValid(string text, string typeMessage)
    {
        // Matches any single character from the listed punctuation set anywhere in the text, so
        // "john_doe" fails on the underscore, while spaces and accented letters pass.
        Regex r = new Regex("[!@#$%^&*()_+=\\[{\\]};:<>|./?,-]");

        MultiLanguageString hasSymbol = new MultiLanguageString(
                "ห้ามมีสัญลักษณ์",
                "Do not have symbols.",
               "沒有符號"
              );

        if (r.IsMatch(text))
        {
            PopupErrorMessage(typeMessage, hasSymbol.GetByLanguage());
            return false;
        }
        return true;
    }

    public static bool EmptyValid(string text, string typeMessage)
    {
        MultiLanguageString _stringNull = new MultiLanguageString(
                "ต้องไม่ว่างเปล่า",
                "must not empty.",
                "一定不能空著"
              );


        // Null and "" fail; whitespace-only text such as " " passes.
        if (string.IsNullOrEmpty(text))
        {
            PopupErrorMessage(typeMessage, _stringNull.GetByLanguage());
            return false;
        }

        return true;
    }


    public static bool EqualTwoStringValid(string t1, string t2, string typeMessage)
    {
        MultiLanguageString str = new MultiLanguageString(
                "ต้องไม่ต่างกัน",
                "must not different.",
                "一定不能不同。"
              );


        // The static string.Equals is ordinal and case-sensitive, and two nulls count as equal.
        if (!(string.Equals(t1, t2)))
        {
            PopupErrorMessage(typeMessage, str.GetByLanguage());
            return false;
        }
        return true;
    }

    public static bool SymbolValid(string text, string typeMessage)
    {
        MultiLanguageString str = new MultiLanguageString(
                "ห้ามมีสัญลักษณ์",
                "Must not contain a symbol.",
                "沒有符號。"
              );

        // Uses the same character set as UserNameValid; only the message text differs.
        Regex r = new Regex("[!@#$%^&*()_+=\\[{\\]};:<>|./?,-]");

        if (r.IsMatch(text))
        {
            PopupErrorMessage(typeMessage, str.GetByLanguage());
            return false;
        }
        return true;
    }

    public static bool MiniMaxValid(string text, int min, int max, string typeMessage)
    {
        // Builds a pattern such as ^.{4,8}$ for min 4 and max 8, so "abc" and "abcdefghi" fail
        // while "abcd" passes.
        Regex r = new Regex(@"^.{" + min.ToString() + "," + max.ToString() + "}$");
        MultiLanguageString str = new MultiLanguageString(
            string.Format("ต้องไม่น้อยกว่า {0} และต้องไม่มากกว่า {1} ตัวอักษร", min.ToString(), max.ToString()),
            string.Format("must not be less than {0} and greater than {1} characters", min.ToString(), max.ToString()),
            string.Format("不得小於 {0} 且大於 {1} 個字符", min.ToString(), max.ToString())
            );

        if (!(r.IsMatch(text)))
        {
            PopupErrorMessage(typeMessage, str.GetByLanguage());
            return false;
        }
        return true;
    }


    static bool IsPopup = false;
    static void PopupErrorMessage(string typeMessage, string errorlog)
    {
        MultiLanguageString system = new MultiLanguageString(
            "ระบบ",
            "System",
            "系統"
        );
        // IsPopup is set while the popup is open and reset by the OK action.
        if (!IsPopup)
        {
            IsPopup = true;
            _popup = new MNPopup(system.GetByLanguage(), typeMessage + " " + errorlog);
            _popup.AddAction(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Ok), delegate
            {
                IsPopup = false;
            });
            _popup.Show();
        }
    }

    public static bool EmailValid(string text, string typeMessage)
    {
        Regex r = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-\.]+)\.([a-zA-Z]{2,5})$");
        MultiLanguageString str = new MultiLanguageString(
            "ผิดพลาด ตัวอย่าง user@mail.example",
            "Email error, for example user@mail.example",
            "電子郵件錯誤，例如 user@mail.example"
            );

        if (!(r.IsMatch(text)))
        {
            PopupErrorMessage(typeMessage, str.GetByLanguage());
            return false;
        }
        return true;
    }
}
