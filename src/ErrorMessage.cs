/*
 * Turns an ErrorMessages code into a fixed text for the language held in
 * MultiLanguageString.Language. GetMessage is the only working member. It picks one of three
 * language branches, Thai, English or Chinese, and a switch inside that branch picks the text for
 * the code. Each branch lists the same ten codes plus its own fallback text, so adding a code
 * means adding a case to all three switches. Nothing is cached, so a change of language shows on
 * the next call.
 */
using UnityEngine;

/// <summary>
/// Short interface words for the current MultiLanguageString language; despite the name, most
/// entries are field labels and button texts.
/// </summary>
public class ErrorMessage {
    /// <summary>
    /// The values start at 1, so default(ErrorMessages), which is 0, reaches each language's
    /// fallback text.
    /// </summary>
    public enum ErrorMessages {
        User = 1,
        Password = 2,
        Email = 3,
        Name = 4,
        Surname = 5,
        RePassword = 6,
        System = 7,
        Ok = 8,
        Cancel = 9,
        PleaseWait = 10
    }
    /// <summary>
    /// The constructor does nothing; GetMessage is static and needs no instance.
    /// </summary>
    public ErrorMessage () {

    }

    /// <summary>
    /// Returns a non-null string in every case: a label, the branch's fallback text, or the empty
    /// starting value.
    /// </summary>
    public static string GetMessage (ErrorMessages code) {
        // Whenever a language branch runs, its switch overwrites this value, since every switch
        // has a default case.
        string msg = string.Empty;
        // Languages other than Thai, English and Chinese fall through every branch and get an
        // empty string, not the fallback text.
        if (MultiLanguageString.Language.Equals (SystemLanguage.Thai)) {
            // Cases are matched by value, so their order, which differs from the enum's, does not
            // change the result.
            switch (code) {
                case ErrorMessages.Email:
                    msg = "อีเมล";
                    break;
                case ErrorMessages.Password:
                    msg = "รหัสผ่าน";
                    break;
                case ErrorMessages.User:
                    msg = "ชื่อผู้ใช้งาน";
                    break;
                case ErrorMessages.Name:
                    msg = "ชื่อ";
                    break;
                case ErrorMessages.Surname:
                    msg = "นามสกุล";
                    break;
                case ErrorMessages.RePassword:
                    msg = "ยืนยันรหัผ่านอีกครั้ง";
                    break;
                case ErrorMessages.System:
                    msg = "ระบบ";
                    break;
                case ErrorMessages.Ok:
                    msg = "ตกลง";
                    break;
                case ErrorMessages.Cancel:
                    msg = "ยกเลิก";
                    break;
                case ErrorMessages.PleaseWait:
                    msg = "กรุณารอสักครู่";
                    break;
                // Reached only for values outside 1 to 10, such as 0 or a cast integer.
                default:
                    msg = "มีบางอย่างผิดพลาด";
                    break;
            }
        } else if (MultiLanguageString.Language.Equals (SystemLanguage.English)) {
            // For example, with English selected GetMessage(ErrorMessages.Ok) returns "OK", and
            // GetMessage(default(ErrorMessages)) returns the fallback text below.
            switch (code) {
                case ErrorMessages.Email:
                    msg = "Email";
                    break;
                case ErrorMessages.Password:
                    msg = "Password";
                    break;
                case ErrorMessages.User:
                    msg = "User";
                    break;
                case ErrorMessages.Name:
                    msg = "Name";
                    break;
                case ErrorMessages.Surname:
                    msg = "Surname";
                    break;
                case ErrorMessages.RePassword:
                    msg = "Re password";
                    break;
                case ErrorMessages.System:
                    msg = "System";
                    break;
                case ErrorMessages.Ok:
                    msg = "OK";
                    break;
                case ErrorMessages.Cancel:
                    msg = "Cancel";
                    break;
                case ErrorMessages.PleaseWait:
                    msg = "Please Wait";
                    break;
                default:
                    msg = "Some thing went wrong.";
                    break;
            }
        } else if (MultiLanguageString.Language.Equals (SystemLanguage.Chinese)) {
            // Unity's SystemLanguage also has separate ChineseSimplified and ChineseTraditional
            // values. They are not equal to Chinese, so this branch is reached only for the plain
            // Chinese value.
            switch (code) {
                case ErrorMessages.Email:
                    msg = "電子郵件";
                    break;
                case ErrorMessages.Password:
                    msg = "密碼";
                    break;
                case ErrorMessages.User:
                    msg = "用戶";
                    break;
                case ErrorMessages.Name:
                    msg = "名稱";
                    break;
                case ErrorMessages.Surname:
                    msg = "姓";
                    break;
                case ErrorMessages.RePassword:
                    msg = "重新密碼";
                    break;
                case ErrorMessages.System:
                    msg = "系統";
                    break;
                case ErrorMessages.Ok:
                    msg = "好";
                    break;
                case ErrorMessages.Cancel:
                    msg = "取消";
                    break;
                case ErrorMessages.PleaseWait:
                    msg = "請稍等";
                    break;
                default:
                    msg = "有些不對勁";
                    break;
            }
        }
        return msg;
    }
}
