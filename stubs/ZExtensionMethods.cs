// Stand-in for Z.ExtensionMethods, which no registry here serves: the string extensions that the tool's files
// call, in the global namespace so that every file sees them. Written from those callers.
using System;
using System.Security.Cryptography;
using System.Text;

public static class ZStringExtensions
{
    public static string Left(this string @this, int length) => @this.Length <= length ? @this : @this.Substring(0, length);

    public static string Right(this string @this, int length) => @this.Length <= length ? @this : @this.Substring(@this.Length - length);

    public static string ReplaceByEmpty(this string @this, params string[] values)
    {
        foreach (var value in values) @this = @this.Replace(value, "");
        return @this;
    }

    public static string[] Split(this string @this, string separator, StringSplitOptions options) => @this.Split(new[] { separator }, options);

    public static string EncryptRSA(this string @this, string key)
    {
        using (var rsa = Rsa(key)) return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(@this), false));
    }

    public static string DecryptRSA(this string @this, string key)
    {
        using (var rsa = Rsa(key)) return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(@this), false));
    }

    // A named key container keeps its key between runs; an empty name would give a new key on every call under Mono.
    static RSACryptoServiceProvider Rsa(string key) =>
        new RSACryptoServiceProvider(new CspParameters { KeyContainerName = key == "" ? "ZExtensionMethods" : key }) { PersistKeyInCsp = true };
}
