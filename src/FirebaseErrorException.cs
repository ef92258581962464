/*
 * Turns an exception from a Firebase call into a short message for the user, in the language
 * currently set in MultiLanguageString. The public GetErrorMessage logs the full exception. If the
 * exception is a FirebaseException, it reads the numeric error code as an AuthError and passes it
 * to the private overload, which picks the text from one switch per language. Any other exception
 * is returned as its full ToString text. The class keeps no state, and the shown static methods do
 * not use the MonoBehaviour base.
 */
using Firebase.Auth;
using Firebase;
using UnityEngine;
using System;

public class FirebaseErrorException : MonoBehaviour {

    /// <summary>
    /// Gets the error message.
    /// </summary>
    /// <returns>The error message.</returns>
    /// <param name="exception">Exception.</param>
    public static string GetErrorMessage(Exception exception)
    {
        // Logs the full exception, including its type and stack trace, before any mapping, so the
        // detail is kept even when the user sees only a short text. A null exception throws here.
        Debug.Log(exception.ToString());
        // The as cast gives null instead of throwing for exceptions of other types, so those skip
        // the mapping and return their raw text below.
        FirebaseException firebaseException = exception as FirebaseException;
        if (firebaseException != null)
        {
            // ErrorCode is an int, and the cast reads it as an AuthError whether or not the
            // exception came from authentication. A code with no named member still casts, reaches
            // the default branch and comes back as its bare number.
            AuthError authErrorCode = (AuthError)firebaseException.ErrorCode;
            return GetErrorMessage(authErrorCode);
        }
        return exception.ToString();
    }

    /// <summary>
    /// Gets the error message.
    /// </summary>
    /// <returns>The error message.</returns>
    /// <param name="errorCode">Error code.</param>
    private static string GetErrorMessage(AuthError errorCode)
    {
        // Starts empty so that if the language is none of the three handled below, the caller gets
        // an empty string and not an exception.
        string msg = string.Empty;

        // Each language branch maps the same thirteen AuthError members. Any other code falls back
        // to its enum member name.
        if (MultiLanguageString.Language.Equals(SystemLanguage.Thai))
        {
            switch (errorCode)
            {
                case AuthError.AccountExistsWithDifferentCredentials: msg = "ระบบขัดข้อง โปรดลองใหม่ภายหลัง"; break;
                case AuthError.MissingPassword: msg = "กรุณากรอกรหัสผ่าน"; break;
                case AuthError.WeakPassword: msg = "รหัสผ่านง่ายเกินไป"; break;
                case AuthError.WrongPassword: msg = "รหัสผ่านผิดพลาด"; break;
                case AuthError.EmailAlreadyInUse: msg = "มีผู้ใช้อีเมลนี้แล้ว"; break;
                case AuthError.InvalidEmail: msg = "อีเมลผิดพลาด"; break;
                case AuthError.MissingEmail: msg = "กรุณากรอกอีเมล"; break;
                case AuthError.UserNotFound: msg = "ไม่พบข้อมูลผู้ใช้งาน"; break;
                case AuthError.InvalidVerificationCode: msg = "รหัสยืนยันไม่ถูกต้อง"; break;
                // Uses the same text as InvalidVerificationCode, and the two Missing cases below
                // also share one text, so in Thai the code and id errors read the same.
                case AuthError.InvalidVerificationId: msg = "รหัสยืนยันไม่ถูกต้อง"; break;
                case AuthError.MissingVerificationCode: msg = "กรุณากรอกรหัสยืนยัน"; break;
                case AuthError.MissingVerificationId: msg = "กรุณากรอกรหัสยืนยัน"; break;
                case AuthError.RetryPhoneAuth: msg = "ลงทะเบียนด้วยโทรศัพท์อีกครั้ง"; break;
                // Gives the member name, for example "UserDisabled" for AuthError.UserDisabled, so
                // that unmapped codes still show something.
                default: msg = errorCode.ToString(); break;
            }
        }
        else if (MultiLanguageString.Language.Equals(SystemLanguage.English))
        {
            // Same case list as the Thai branch, with English texts.
            switch (errorCode)
            {
                case AuthError.AccountExistsWithDifferentCredentials: msg = "Bad Cretential"; break;
                case AuthError.MissingPassword: msg = "Missing Password"; break;
                case AuthError.WeakPassword: msg = "Weak Password"; break;
                case AuthError.WrongPassword: msg = "Wrong Password"; break;
                case AuthError.EmailAlreadyInUse: msg = "Email Already In Use"; break;
                case AuthError.InvalidEmail: msg = "Invalid Email"; break;
                case AuthError.MissingEmail: msg = "Missing Email"; break;
                case AuthError.UserNotFound: msg = "User Not Found"; break;
                case AuthError.InvalidVerificationCode: msg = "Invalid Verification Code"; break;
                case AuthError.InvalidVerificationId: msg = "Invalid Verification Id"; break;
                case AuthError.MissingVerificationCode: msg = "Missing Verification Code"; break;
                case AuthError.MissingVerificationId: msg = "Missing Verification Id"; break;
                case AuthError.RetryPhoneAuth: msg = "Retry Phone Authentication"; break;
                default: msg = errorCode.ToString(); break;
            }
        }
        else if (MultiLanguageString.Language.Equals(SystemLanguage.Chinese))
        {
            // Same case list again, with Chinese texts.
            switch (errorCode)
            {
                case AuthError.AccountExistsWithDifferentCredentials: msg = "系統崩潰，請稍後再試。"; break;
                case AuthError.MissingPassword: msg = "密码丢失"; break;
                case AuthError.WeakPassword: msg = "密码强度低"; break;
                case AuthError.WrongPassword: msg = "密码错误"; break;
                case AuthError.EmailAlreadyInUse: msg = "电子邮件已在使用中"; break;
                case AuthError.InvalidEmail: msg = "不合規電郵"; break;
                case AuthError.MissingEmail: msg = "缺少電子郵件"; break;
                case AuthError.UserNotFound: msg = "找不到用戶"; break;
                case AuthError.InvalidVerificationCode: msg = "無效驗證碼"; break;
                case AuthError.InvalidVerificationId: msg = "驗證ID無效"; break;
                case AuthError.MissingVerificationCode: msg = "缺少驗證碼"; break;
                case AuthError.MissingVerificationId: msg = "缺少驗證ID"; break;
                case AuthError.RetryPhoneAuth: msg = "重試電話驗證"; break;
                default: msg = errorCode.ToString(); break;
            }
        }
        // Holds the mapped text, the fallback enum name, or the empty string when no language
        // branch matched.
        return msg;
    }

}
