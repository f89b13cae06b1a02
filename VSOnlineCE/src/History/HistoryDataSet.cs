// The history table the history window shows: one row per card kept by the service.
using System;
using System.Data;

namespace VSOnlineCE.History
{
    /// <summary>
    /// A typed DataSet assembled by hand. The constructor adds one HistoryDataTable, and History
    /// finds it again by the name "History", so the table's base call and the lookup below must use
    /// the same name.
    /// </summary>
    public class HistoryDataSet : DataSet
    {
        public HistoryDataSet()
        {
            Tables.Add(new HistoryDataTable());
        }

        public HistoryDataTable History
        {
            // Tables looks the table up by name. If the table were renamed, the lookup would give
            // null, and this property would return null rather than throw.
            get { return (HistoryDataTable)Tables["History"]; }
        }

        /// <summary>
        /// Fourteen columns in a fixed order: five strings, BirthDate and Time as DateTime, Id and
        /// GroupId as int, then five more strings. Columns allow DBNull by default, so a fresh row
        /// holds DBNull in every column until a property sets it.
        /// </summary>
        public class HistoryDataTable : DataTable
        {
            public HistoryDataTable()
                : base("History")
            {
                // These names are the keys that HistoryRow's properties and IsXNull checks use.
                // Renaming one here but not there makes those accessors throw ArgumentException
                // for an unknown column.
                foreach (string name in new[] { "Number", "Comments", "FullName", "Gender", "GroupName" })
                {
                    Columns.Add(name, typeof(string));
                }
                Columns.Add("BirthDate", typeof(DateTime));
                Columns.Add("Time", typeof(DateTime));
                Columns.Add("Id", typeof(int));
                Columns.Add("GroupId", typeof(int));
                foreach (string name in new[] { "JurisdictionCode", "Phone", "Email", "GroupComment", "PhotoBase64" })
                {
                    Columns.Add(name, typeof(string));
                }
            }

            /// <summary>
            /// NewRow builds its row through NewRowFromBuilder below, which is why this cast holds.
            /// The row comes back detached: it is not in Rows until AddHistoryRow is called.
            /// </summary>
            public HistoryRow NewHistoryRow()
            {
                return (HistoryRow)NewRow();
            }

            public void AddHistoryRow(HistoryRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(HistoryRow);
            }

            /// <summary>
            /// Every row this table creates passes through here, so all of its rows are HistoryRow
            /// instances.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HistoryRow(builder);
            }
        }

        /// <summary>
        /// Reading a column that is null throws, as in a generated typed row: check IsXNull first.
        /// </summary>
        public class HistoryRow : DataRow
        {
            /// <summary>
            /// Internal, so rows are made only by the table's builder, through NewHistoryRow.
            /// </summary>
            internal HistoryRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Null becomes DBNull.Value, so assigning null to a string property clears the column,
            /// and its IsXNull check then returns true. The DateTime and int properties box a value
            /// that is never null, so they cannot clear their column; leaving them unset is the
            /// only way to keep them null.
            /// </summary>
            private void Set(string column, object value)
            {
                this[column] = value ?? DBNull.Value;
            }

            public string Number { get { return (string)this["Number"]; } set { Set("Number", value); } }
            public string Comments { get { return (string)this["Comments"]; } set { Set("Comments", value); } }
            public string FullName { get { return (string)this["FullName"]; } set { Set("FullName", value); } }
            public string Gender { get { return (string)this["Gender"]; } set { Set("Gender", value); } }
            public string GroupName { get { return (string)this["GroupName"]; } set { Set("GroupName", value); } }
            public DateTime BirthDate { get { return (DateTime)this["BirthDate"]; } set { Set("BirthDate", value); } }
            public DateTime Time { get { return (DateTime)this["Time"]; } set { Set("Time", value); } }
            public int Id { get { return (int)this["Id"]; } set { Set("Id", value); } }
            public int GroupId { get { return (int)this["GroupId"]; } set { Set("GroupId", value); } }
            public string JurisdictionCode { get { return (string)this["JurisdictionCode"]; } set { Set("JurisdictionCode", value); } }
            public string Phone { get { return (string)this["Phone"]; } set { Set("Phone", value); } }
            public string Email { get { return (string)this["Email"]; } set { Set("Email", value); } }
            public string GroupComment { get { return (string)this["GroupComment"]; } set { Set("GroupComment", value); } }
            public string PhotoBase64 { get { return (string)this["PhotoBase64"]; } set { Set("PhotoBase64", value); } }

            /// <summary>
            /// Each check reads the same column name as the property of the same name, so the two
            /// must change together.
            /// </summary>
            public bool IsNumberNull() { return IsNull("Number"); }
            public bool IsCommentsNull() { return IsNull("Comments"); }
            public bool IsFullNameNull() { return IsNull("FullName"); }
            public bool IsGenderNull() { return IsNull("Gender"); }
            public bool IsGroupNameNull() { return IsNull("GroupName"); }
            public bool IsBirthDateNull() { return IsNull("BirthDate"); }
            public bool IsTimeNull() { return IsNull("Time"); }
            public bool IsIdNull() { return IsNull("Id"); }
            public bool IsGroupIdNull() { return IsNull("GroupId"); }
            public bool IsJurisdictionCodeNull() { return IsNull("JurisdictionCode"); }
            public bool IsPhoneNull() { return IsNull("Phone"); }
            public bool IsEmailNull() { return IsNull("Email"); }
            public bool IsGroupCommentNull() { return IsNull("GroupComment"); }
            public bool IsPhotoBase64Null() { return IsNull("PhotoBase64"); }
        }
    }
}
