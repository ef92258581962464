/*
 * Tests the InputValid field checks and the popups they raise through PopupHost, the per-language
 * texts from ErrorMessage and FirebaseErrorException, and the JSON reader extensions. The base
 * class sets the language code back to 0 before each test, and tests that do not set a language
 * expect Thai text. Each test that changes the language sets MultiLanguageString.Language before
 * it calls the code under test.
 */
using System;
using Firebase;
using Firebase.Auth;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Field checks and their popups, and the messages shown per language.</summary>
public class TextRuleTests : StandInTest
{
    /// <summary>
    /// Each row gives a rule, an input and whether the input passes. A single space passes the
    /// Empty check while an empty string fails. With bounds 6 and 12, "abcdef" (6 characters)
    /// passes and "abcde" (5 characters) fails.
    /// </summary>
    [Theory]
    [InlineData("Empty", "", false)]
    [InlineData("Empty", " ", true)]
    [InlineData("Email", "user.name@mail.co.th", true)]
    [InlineData("Email", "user@mail", false)]
    [InlineData("Language", "abc123", true)]
    [InlineData("Language", "รหัส123", false)]
    [InlineData("Symbol", "a-b", false)]
    [InlineData("Symbol", "ab", true)]
    [InlineData("UserName", "a_b", false)]
    [InlineData("MinMax", "abcdef", true)]
    [InlineData("MinMax", "abcde", false)]
    public void InputRules_PassOrShowAPopup(string rule, string text, bool valid)
    {
        // Every rule name not matched above, here MinMax, goes to MiniMaxValid with bounds 6 and
        // 12.
        bool result = rule switch
        {
            "Empty" => InputValid.EmptyValid(text, "Field"),
            "Email" => InputValid.EmailValid(text, "Field"),
            "Language" => InputValid.LanguageValid(text, "Field"),
            "Symbol" => InputValid.SymbolValid(text, "Field"),
            "UserName" => InputValid.UserNameValid(text, "Field"),
            _ => InputValid.MiniMaxValid(text, 6, 12, "Field"),
        };
        Assert.Equal(valid, result);
        // A failed check leaves a popup open, and a passed check leaves none.
        Assert.Equal(valid, PopupHost.Current == null);
        // Pressing the Thai OK button closes any popup the check opened.
        PopupHost.Press("ตกลง");
    }

    [Fact]
    public void InputPopup_SpeaksTheCurrentLanguage_AndOkClosesIt()
    {
        // The comparison is case-sensitive, so "Secret1" and "secret1" fail.
        Assert.False(InputValid.EqualTwoStringValid("Secret1", "secret1", ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.RePassword)));
        Assert.Equal(("ระบบ", "ยืนยันรหัผ่านอีกครั้ง ต้องไม่ต่างกัน"), (PopupHost.Current.Title, PopupHost.Current.Text));
        // The popup offers exactly one action, the OK button.
        Assert.Equal(new[] { "ตกลง" }, PopupHost.Current.ActionTitles);
        PopupHost.Press("ตกลง");
        Assert.Null(PopupHost.Current);

        MultiLanguageString.Language = SystemLanguage.English;
        Assert.False(InputValid.MiniMaxValid("abc", 6, 12, "Password"));
        // The English text is built from the field name "Password" and the bounds 6 and 12.
        Assert.Equal(("System", "Password must not be less than 6 and greater than 12 characters"), (PopupHost.Current.Title, PopupHost.Current.Text));
        Assert.Equal(new[] { "OK" }, PopupHost.Current.ActionTitles);
        PopupHost.Press("OK");
        // Two nulls count as equal, so the check passes and no popup opens.
        Assert.True(InputValid.EqualTwoStringValid(null, null, "Password"));
        Assert.Null(PopupHost.Current);
    }

    /// <summary>
    /// Known codes map to localized text. InvalidCredential has no Thai entry and comes back as its
    /// name, and an unknown code 99 comes back as its number.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Thai, AuthError.WrongPassword, "รหัสผ่านผิดพลาด")]
    [InlineData(SystemLanguage.English, AuthError.EmailAlreadyInUse, "Email Already In Use")]
    [InlineData(SystemLanguage.Thai, AuthError.InvalidCredential, "InvalidCredential")]
    [InlineData(SystemLanguage.Chinese, (AuthError)99, "99")]
    public void AuthErrors_GiveTheMessageOfTheCurrentLanguage(SystemLanguage language, AuthError code, string expected)
    {
        MultiLanguageString.Language = language;
        // The raw message "raw" never appears in the result, because only the code picks the text.
        Assert.Equal(expected, FirebaseErrorException.GetErrorMessage(new FirebaseException((int)code, "raw")));
    }

    [Fact]
    public void NonFirebaseError_ShowsItsWholeText()
    {
        // A non-Firebase exception comes back with its type name and message.
        Assert.Contains("InvalidOperationException: boom", FirebaseErrorException.GetErrorMessage(new InvalidOperationException("boom")));
    }

    [Theory]
    [InlineData(SystemLanguage.Thai, ErrorMessage.ErrorMessages.Email, "อีเมล")]
    [InlineData(SystemLanguage.English, ErrorMessage.ErrorMessages.PleaseWait, "Please Wait")]
    [InlineData(SystemLanguage.Chinese, ErrorMessage.ErrorMessages.Ok, "好")]
    [InlineData(SystemLanguage.Thai, (ErrorMessage.ErrorMessages)0, "มีบางอย่างผิดพลาด")]
    public void InterfaceWords_FollowTheLanguage(SystemLanguage language, ErrorMessage.ErrorMessages code, string expected)
    {
        MultiLanguageString.Language = language;
        Assert.Equal(expected, ErrorMessage.GetMessage(code));
    }

    [Fact]
    public void JsonReaders_GiveDefaultsForMissingOrWrongTypedValues()
    {
        // Here 'en' holds a number, which tests the readers on a value of the wrong type.
        var o = JObject.Parse("{'n':5,'s':'x','name':{'th':'ท','en':7,'cn':'中'},'flag':false}");
        // GetString returns null for a number and for a missing key.
        Assert.Equal(("x", null, null), (o.GetString("s"), o.GetString("n"), o.GetString("none")));
        Assert.Null(new JArray().GetString("s"));
        var name = o.GetMultiLanguageString("name");
        // Only the wrong-typed en value becomes null, while th and cn are kept.
        Assert.Equal(("ท", null, "中"), (name.Th, name.En, name.Cn));
        // A string value or a missing key yields no MultiLanguageString.
        Assert.Null(o.GetMultiLanguageString("s"));
        Assert.Null(o.GetMultiLanguageString("none"));
        Assert.Equal((0, 0.0, 0f, 5), (o.GetInt("none"), o.GetDouble("none"), o.GetFloat("none"), o.GetInt("n")));
        Assert.Equal(default(DateTime), o.GetDatetime("none"));
        // The second argument of GetBool is used only when the key is missing, so a stored false
        // wins over the default true.
        Assert.Equal((true, false, false), (o.GetBool("none", true), o.GetBool("none", false), o.GetBool("flag", true)));
        // Calling the extension on a null token gives 0 and does not throw.
        Assert.Equal(0, ((JToken)null).GetInt("n"));
    }
}
