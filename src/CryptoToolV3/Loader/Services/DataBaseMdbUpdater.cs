using LicenseLib;
using System.Data;
using System.Data.Odbc;

namespace CryptoToolV3.Loader.Services
{
    public class DataBaseMdbUpdater
    {
        private const string CryptKey = "701f2450-bb86-41f6-9ab9-634208978310";

        public OdbcConnection GetOpenedConnection(string dbPath)
        {
            var connection = new OdbcConnection(LicenseOperations.StringDeCrypt(CryptKey, "p8vsmqmCo9mDsKd0PpqkGt8ajabvoTTLYpsk0+ut5EMRbIGHWc2yCs+aaOAscz3Q") + dbPath + LicenseOperations.StringDeCrypt(CryptKey, "gWKwN0LFPk6isXJpJ1XOCQ=="));
            connection.Open();
            return connection;
        }

        public string ExecuteSqlCommands(string[] sql, OdbcConnection connection)
        {
            return ExecuteSqlCommands(sql, connection, false);
        }

        public string ExecuteSqlCommands(string[] sql, OdbcConnection connection, bool blTransaction)
        {
            string sqlError = LicenseOperations.StringDeCrypt(CryptKey, "XX25LGLdNAUMpVN7KEDB0w==");

            //execute SQL commands
            bool completed = false;//флаг что все выполнилось корректно
            OdbcTransaction transaction = null;
            if (blTransaction) { transaction = connection.BeginTransaction(); }
            using (OdbcCommand command = connection.CreateCommand())
            {
                command.Connection = connection;
                if (blTransaction) { command.Transaction = transaction; }

                foreach (string cmd in sql)
                {
                    if (cmd.Length > 0)
                    {
                        command.CommandText = cmd;
                        command.CommandType = CommandType.Text;
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (OdbcException err)
                        {
                            sqlError = err.Message;
                            if (blTransaction) { transaction.Rollback(); }
                            throw;
                        }
                    }
                }
                completed = true;//скрипт выполнен
            }

            //commit the transaction if the script completed. roleback otherwise
            if (completed & blTransaction) { transaction.Commit(); }
            return sqlError;
        }

        public string ExecuteSqlCommands(string[] sql, OdbcConnection connection, OdbcTransaction transaction)
        {
            string sqlError = LicenseOperations.StringDeCrypt(CryptKey, "XX25LGLdNAUMpVN7KEDB0w==");

            //execute SQL commands
            using (OdbcCommand command = connection.CreateCommand())
            {
                command.Connection = connection;
                command.Transaction = transaction;
                foreach (string cmd in sql)
                {
                    if (cmd.Length > 0)
                    {
                        command.CommandText = cmd;
                        command.CommandType = CommandType.Text;
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (OdbcException err)
                        {
                            sqlError = err.Message;
                            throw;
                        }
                    }
                }
            }
            return sqlError;
        }
    }
}
