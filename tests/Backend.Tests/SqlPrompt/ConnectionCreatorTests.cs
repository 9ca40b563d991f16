using System;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Metadata.Engine;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Connection properties to a SqlClient connection string and back (ConnectionCreator).
    /// No connection is opened.
    /// </summary>
    public class ConnectionCreatorTests
    {
        [Fact]
        public void SqlLoginPropertiesRoundTripThroughAConnectionString()
        {
            var creator = new ConnectionCreator();
            var properties = new ConnectionProperties("devbox\\SQL2019", "Sales", "reader", "s3cret", false, true, AuthenticationMethod.NotSpecified)
            {
                ReadOnlyApplicationIntent = true,
            };

            var builder = new SqlConnectionStringBuilder(creator.CreateConnectionString(properties, 30));

            Assert.Equal("devbox\\SQL2019", builder.DataSource);
            Assert.Equal("Sales", builder.InitialCatalog);
            Assert.Equal("reader", builder.UserID);
            Assert.Equal("s3cret", builder.Password);
            Assert.False(builder.IntegratedSecurity);
            Assert.True(builder.Encrypt);
            Assert.Equal(30, builder.ConnectTimeout);
            Assert.False(builder.Pooling);

            var back = creator.GetConnectionPropertiesFromString(builder.ConnectionString);
            Assert.Equal("devbox\\SQL2019", back.Server);
            Assert.Equal("Sales", back.Database);
            Assert.Equal("reader", back.Username);
            Assert.True(back.ReadOnlyApplicationIntent);
        }

        [Fact]
        public void TheDisplayedStringNeverHoldsThePasswordAndIntegratedSecurityDropsTheLogin()
        {
            var creator = new ConnectionCreator();
            var sqlLogin = new ConnectionProperties("devbox", "Sales", "reader", "s3cret", false, false, AuthenticationMethod.NotSpecified);
            var integrated = new ConnectionProperties("devbox", "Sales", "reader", "s3cret", true, false, AuthenticationMethod.NotSpecified);

            Assert.DoesNotContain("s3cret", creator.CreateConnectionString(sqlLogin, isToString: true));
            var builder = new SqlConnectionStringBuilder(creator.CreateConnectionString(integrated));
            Assert.True(builder.IntegratedSecurity);
            Assert.Equal("", builder.UserID);
            Assert.Throws<ArgumentNullException>(() => creator.GetConnectionPropertiesFromString(null));
        }
    }
}
