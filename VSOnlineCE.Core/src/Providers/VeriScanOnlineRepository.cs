// The local store of scans made offline: one SQLite table in a file beside the program.
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Mono.Data.Sqlite;
using VSWebService.Core;

namespace VSOnlineCE.Core.Providers
{
    /// <summary>
    /// Each call opens and closes its own connection. Photo and notes set later belong to the
    /// scan stored last.
    /// </summary>
    internal sealed class VeriScanOnlineRepository
    {
        private const string CreateTable =
            "CREATE TABLE IF NOT EXISTS Scans (Id INTEGER PRIMARY KEY AUTOINCREMENT, Request TEXT NOT NULL, " +
            "Photo TEXT, Comments TEXT, Email TEXT, Phone TEXT, HasInfo INTEGER NOT NULL DEFAULT 0)";
        /// <summary>
        /// Subquery for the newest row. On an empty table it yields NULL, so statements that use it
        /// match no row.
        /// </summary>
        private const string LastScan = "(SELECT MAX(Id) FROM Scans)";

        private static string DatabasePath
        {
            get { return Path.Combine(Data.Application.GetStartupPath(), "OfflineScans.db"); }
        }

        private static SqliteConnection Open()
        {
            var connection = new SqliteConnection("Data Source=" + DatabasePath + ";Version=3");
            connection.Open();
            // Every open runs CREATE TABLE IF NOT EXISTS, so the file and table appear on first
            // use and need no separate setup step.
            Execute(connection, CreateTable);
            return connection;
        }

        private static object Execute(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                return command.ExecuteScalar();
            }
        }

        public int GetCount()
        {
            using (SqliteConnection connection = Open())
            {
                // COUNT(*) comes back as a 64-bit integer and is narrowed to int.
                return Convert.ToInt32(Execute(connection, "SELECT COUNT(*) FROM Scans"));
            }
        }

        public void AddScan(UploadCardRequest request)
        {
            var text = new StringWriter();
            // The whole request is stored as XML. The photo also goes to its own column, which
            // SetPhoto can replace without touching the XML.
            new XmlSerializer(typeof(UploadCardRequest)).Serialize(text, request);
            using (SqliteConnection connection = Open())
            {
                Execute(connection, "INSERT INTO Scans (Request, Photo) VALUES (@p0, @p1)", text.ToString(), request.PhotoBase64);
            }
        }

        public void SetPhoto(string photoBase64)
        {
            using (SqliteConnection connection = Open())
            {
                // Replaces the photo of the newest row only; with no rows nothing changes.
                Execute(connection, "UPDATE Scans SET Photo = @p0 WHERE Id = " + LastScan, photoBase64);
            }
        }

        public string GetPhoto()
        {
            using (SqliteConnection connection = Open())
            {
                // Null when there is no row or the photo column is NULL.
                return Execute(connection, "SELECT Photo FROM Scans WHERE Id = " + LastScan) as string;
            }
        }

        public void SetInfo(string comments, string email, string phone)
        {
            using (SqliteConnection connection = Open())
            {
                // HasInfo = 1 marks that notes were given, so GetNextScan takes these columns over
                // the values inside the XML, even when they are null.
                Execute(connection, "UPDATE Scans SET Comments = @p0, Email = @p1, Phone = @p2, HasInfo = 1 WHERE Id = " + LastScan,
                    comments, email, phone);
            }
        }

        /// <summary>
        /// The oldest stored scan with its photo and notes, LocalId set to its row and the tracks
        /// decoded; null when none.
        /// </summary>
        public UploadCardRequest GetNextScan()
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = connection.CreateCommand())
            {
                // Lowest Id first, so scans come back in the order they were stored.
                command.CommandText = "SELECT Id, Request, Photo, Comments, Email, Phone, HasInfo FROM Scans ORDER BY Id LIMIT 1";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return null;
                    }
                    var request = (UploadCardRequest)new XmlSerializer(typeof(UploadCardRequest)).Deserialize(new StringReader(reader.GetString(1)));
                    // LocalId is the row Id that DeleteScan takes to remove this scan.
                    request.LocalId = reader.GetInt32(0);
                    // Stored Base64 of UTF-16 by CardStoringProvider; uploaded as read.
                    byte[] tracks = Convert.FromBase64String(request.TracksString);
                    request.TracksString = Encoding.Unicode.GetString(tracks, 0, tracks.Length);
                    // The photo column replaces any photo in the XML, since SetPhoto may have
                    // changed it after the insert.
                    request.PhotoBase64 = reader.IsDBNull(2) ? null : reader.GetString(2);
                    // Without HasInfo, the comments, email and phone from the XML are left as they
                    // were.
                    if (reader.GetInt32(6) != 0)
                    {
                        request.Comments = reader.IsDBNull(3) ? null : reader.GetString(3);
                        request.Email = reader.IsDBNull(4) ? null : reader.GetString(4);
                        request.Phone = reader.IsDBNull(5) ? null : reader.GetString(5);
                    }
                    return request;
                }
            }
        }

        public void DeleteScan(int localId)
        {
            using (SqliteConnection connection = Open())
            {
                // Deleting a row that does not exist changes nothing.
                Execute(connection, "DELETE FROM Scans WHERE Id = @p0", localId);
            }
        }
    }
}
