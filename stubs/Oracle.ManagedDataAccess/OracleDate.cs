// Stand-in for ODP.NET's OracleDate, written from this project's calls (explicit cast to DateTime, Value).
using System;

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleDate
    {
        private readonly DateTime value;

        public OracleDate(DateTime value)
        {
            this.value = value;
        }

        public DateTime Value
        {
            get { return value; }
        }

        public static explicit operator DateTime(OracleDate date)
        {
            return date.value;
        }
    }
}
