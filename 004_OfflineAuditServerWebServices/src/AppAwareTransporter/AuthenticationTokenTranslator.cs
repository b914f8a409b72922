using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace AppAwareTransporter
{
    /// <summary>
    /// The login values a session token carries; every service call signs in again with them.
    /// </summary>
    public class AuthenticationInfo
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DatabaseName { get; set; }
        public bool UseQPulseAuthentication { get; set; }
    }

    /// <summary>
    /// A token is the Base64 text of the login values as XML. It is not encrypted.
    /// </summary>
    public static class AuthenticationTokenTranslator
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(AuthenticationInfo));

        public static string GetTokenFromAuthenticationInfo(string username, string password, string databaseName, bool useQPulseAuthentication)
        {
            var info = new AuthenticationInfo { Username = username, Password = password, DatabaseName = databaseName, UseQPulseAuthentication = useQPulseAuthentication };
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, info);
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(writer.ToString()));
            }
        }

        /// <summary>
        /// A malformed token throws (FormatException or InvalidOperationException).
        /// </summary>
        public static AuthenticationInfo GetAuthenticationInfoFromToken(string token)
        {
            using (var reader = new StringReader(Encoding.UTF8.GetString(Convert.FromBase64String(token))))
            {
                return (AuthenticationInfo)Serializer.Deserialize(reader);
            }
        }
    }
}
