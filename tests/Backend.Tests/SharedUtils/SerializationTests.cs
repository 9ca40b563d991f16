using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Legacy = ZalriLio.Legacy.Serialization;
using Older = ZalriLio.SQL.Shared;

namespace Backend.Tests.SharedUtils
{
    /// <summary>
    /// An object graph written to XML and read back, with an encrypted value, by the
    /// legacy serializer (026) and by its older copy (031).
    /// </summary>
    public class SerializationTests
    {
        public sealed class Address : Legacy.IZalriLioSerializable
        {
            public string City;
            public int Version { get { return 1; } }
            public void Serialize(Legacy.ISerializeFormatter formatter) { formatter.Write("city", City); }
            public bool Deserialize(int versionId, Legacy.ISerializeFormatter formatter)
            {
                City = formatter.ReadString("city");
                return versionId == 1;
            }
        }

        public sealed class Account : Legacy.IZalriLioSerializable
        {
            public string Name;
            public string Password;
            public int Logins;
            public Address Home;
            public IList<string> Tags = new List<string>();
            public int Version { get { return 2; } }

            public void Serialize(Legacy.ISerializeFormatter formatter)
            {
                formatter.Write("name", Name);
                formatter.WriteEncrypted("password", Password);
                formatter.Write("logins", Logins);
                formatter.Write("home", typeof(Address), Home, Home.Version);
                formatter.Write("tags", Tags);
            }

            public bool Deserialize(int versionId, Legacy.ISerializeFormatter formatter)
            {
                Name = formatter.ReadString("name");
                Password = formatter.ReadString("password");
                Logins = formatter.ReadInt("logins");
                Home = (Address)formatter.ReadObject("home");
                Tags = formatter.ReadList<string>("tags");
                return versionId == 2;
            }
        }

        private static Legacy.XMLSerializeFormatter NewFormatter()
        {
            var formatter = new Legacy.XMLSerializeFormatter();
            formatter.AddType("account", typeof(Account));
            formatter.AddType("address", typeof(Address));
            formatter.AddType("names", typeof(List<string>));
            return formatter;
        }

        [Fact]
        public void AGraphWithAnEncryptedValueRoundTrips()
        {
            var account = new Account { Name = "sa", Password = "s3cret!", Logins = 7, Home = new Address { City = "Cambridge" } };
            account.Tags.Add("prod");
            account.Tags.Add("eu");

            var xml = new StringWriter();
            NewFormatter().SerializeRootObject(xml, "settings", account, account.Version);
            Assert.DoesNotContain("s3cret!", xml.ToString());

            var read = (Account)NewFormatter().DeserializeRootObject(new StringReader(xml.ToString()), "settings", "account");
            Assert.Equal("sa", read.Name);
            Assert.Equal("s3cret!", read.Password);
            Assert.Equal(7, read.Logins);
            Assert.Equal("Cambridge", read.Home.City);
            Assert.Equal(new[] { "prod", "eu" }, read.Tags);
        }

        [Fact]
        public void ADocumentOfAnotherTypeIsRefused()
        {
            var xml = new StringWriter();
            NewFormatter().SerializeRootObject(xml, "settings", new Address { City = "Ely" }, 1);
            Assert.Throws<ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidFileTypeException>(
                () => NewFormatter().DeserializeRootObject(new StringReader(xml.ToString()), "settings", "account"));
        }

        public sealed class Connection : Older.IZalriLioSerializable
        {
            public string Server;
            public string Password;
            public int Version { get { return 1; } }
            public void Serialize(Older.ISerializeFormatter formatter)
            {
                formatter.Write("server", Server);
                formatter.WriteEncrypted("password", Password);
            }
            public bool Deserialize(int versionId, Older.ISerializeFormatter formatter)
            {
                Server = formatter.ReadString("server");
                Password = formatter.ReadString("password");
                return true;
            }
        }

        public sealed class FutureConnection : Older.IZalriLioSerializable
        {
            public int Version { get { return 2; } }
            public void Serialize(Older.ISerializeFormatter formatter) { }
            public bool Deserialize(int versionId, Older.ISerializeFormatter formatter) { return versionId <= 1; }
        }

        [Fact]
        public void TheOlderSerializerRefusesARootOfAnUnreadableVersion()
        {
            string file = Path.GetTempFileName();
            try
            {
                var formatter = new Older.XMLSerializeFormatter();
                formatter.AddType("connection", typeof(FutureConnection));
                formatter.SerializeRootObject(file, "connection", new FutureConnection(), 2);
                Assert.Throws<Older.SerialializationInvalidVersionException>(
                    () => formatter.DeserializeRootObject(file, "connection", "connection"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheOlderSerializerRoundTripsAnEncryptedValue()
        {
            string file = Path.GetTempFileName();
            try
            {
                var writer = new Older.XMLSerializeFormatter();
                writer.AddType("connection", typeof(Connection));
                writer.SerializeRootObject(file, "connection", new Connection { Server = "db1", Password = "pw" }, 1);
                Assert.DoesNotContain(">pw<", File.ReadAllText(file));

                var reader = new Older.XMLSerializeFormatter();
                reader.AddType("connection", typeof(Connection));
                var read = (Connection)reader.DeserializeRootObject(file, "connection", "connection");
                Assert.Equal("db1", read.Server);
                Assert.Equal("pw", read.Password);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
