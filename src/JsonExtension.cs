/*
 * Null-tolerant readers for named properties of a JToken. Each returns a fallback when the token
 * is null, is not an object, or lacks the property, and otherwise converts the value it finds.
 */
using System;
using Newtonsoft.Json.Linq;

public static class JsonExtension
{
    public static string GetString( this JToken token , string property)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return null;
        }
        // Unlike the numeric readers, a value that is present but not a string, such as a number,
        // also yields null instead of being converted.
        var value = token[property];
        if( value == null || value.Type != JTokenType.String)
        {
            return null;
        }
        return value.Value<string>();
    }

      /// <summary>
      /// Reads a nested object with th, en and cn keys; each key that is absent or not a string
      /// ends up null in the result.
      /// </summary>
      public static MultiLanguageString GetMultiLanguageString(this JToken token, string property)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return null;
        }
        var value = token[property];
        if( value == null || value.Type != JTokenType.Object)
        {
            return null;
        }
        return new MultiLanguageString 
        {
            Th = GetString(value, "th") ,
            En = GetString(value, "en") ,
            Cn = GetString(value, "cn")
        };
    }

    /// <summary>
    /// The fallback is 0. A property that is present but cannot be converted makes Value&lt;T&gt;
    /// throw instead of returning the fallback; the same holds for the readers below.
    /// </summary>
    public static double GetDouble( this JToken token , string property)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return 0;
        }
        var value = token[property];
        if( value == null)
        {
            return 0;
        }
        return value.Value<double>();
    }
     /// <summary>
     /// The fallback is default(DateTime), which is DateTime.MinValue, so a missing timestamp reads
     /// the same as that value.
     /// </summary>
     public static DateTime GetDatetime( this JToken token , string property)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return new DateTime();
        }
        var value = token[property];
        if( value == null)
        {
            return new DateTime();
        }
        return value.Value<DateTime>();
    }

    public static int GetInt( this JToken token , string property)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return 0;
        }
        var value = token[property];
        if( value == null)
        {
            return 0;
        }
        return value.Value<int>();
    }

    public static float GetFloat( this JToken token , string property)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return 0;
        }
        var value = token[property];
        if( value == null)
        {
            return 0;
        }
        return value.Value<float>();
    }

    /// <summary>
    /// The caller chooses the fallback, passed in as defualt, instead of a fixed false.
    /// </summary>
    public static bool GetBool( this JToken token , string property,bool defualt)
    {
        if( token == null || token.Type != JTokenType.Object)
        {
            return defualt;
        }
        var value = token[property];
        if( value == null)
        {
            return defualt;
        }
        return value.Value<bool>();
    }
}
