using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.CodeDom.Compiler;

namespace BRILEVIO.Data.DataLayer.DataSets.ScannerVerifyTableAdapters
{
	[DesignerCategory("code"), ToolboxItem(true), DataObject(true), Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), HelpKeywordAttribute("vs.data.TableAdapter")]
	public class ScannerVerifyTableAdapter : Component
	{
		private OracleDataAdapter _adapter;

		private OracleConnection _connection;

		private OracleTransaction _transaction;

		private OracleCommand[] _commandCollection;

		private bool _clearBeforeFill;

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
		public ScannerVerifyTableAdapter()
		{
			ClearBeforeFill = true;
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
		protected internal OracleDataAdapter Adapter
		{
			get
			{
				if (_adapter == null)
				{
					InitAdapter();
				}
				return _adapter;
			}
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
		internal OracleConnection Connection
		{
			get
			{
				if (_connection == null)
				{
					InitConnection();
				}
				return _connection;
			}
			set
			{
				_connection = value;
				if (Adapter.InsertCommand != null)
				{
					Adapter.InsertCommand.Connection = value;
				}
				if (Adapter.DeleteCommand != null)
				{
					Adapter.DeleteCommand.Connection = value;
				}
				if (Adapter.UpdateCommand != null)
				{
					Adapter.UpdateCommand.Connection = value;
				}
				int num = 0;
				OracleCommand[] commandCollection = CommandCollection;
				for (num = 0; num < commandCollection.Length; num++)
				{
					if (commandCollection[num] != null)
					{
						commandCollection[num].Connection = value;
					}
				}
			}
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
		internal OracleTransaction Transaction
		{
			get
			{
				return _transaction;
			}
			set
			{
				_transaction = value;
				int num = 0;
				OracleCommand[] commandCollection = CommandCollection;
				for (num = 0; num < commandCollection.Length; num++)
				{
					commandCollection[num].Transaction = _transaction;
				}
				if (Adapter != null && Adapter.DeleteCommand != null)
				{
					Adapter.DeleteCommand.Transaction = _transaction;
				}
				if (Adapter != null && Adapter.InsertCommand != null)
				{
					Adapter.InsertCommand.Transaction = _transaction;
				}
				if (Adapter != null && Adapter.UpdateCommand != null)
				{
					Adapter.UpdateCommand.Transaction = _transaction;
				}
			}
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0"), DebuggerNonUserCode()]
		protected OracleCommand[] CommandCollection
		{
			get
			{
				if (_commandCollection == null)
				{
					InitCommandCollection();
				}
				return _commandCollection;
			}
		}

		[DebuggerNonUserCode(), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		public bool ClearBeforeFill
		{
			get
			{
				return _clearBeforeFill;
			}
			set
			{
				_clearBeforeFill = value;
			}
		}

		[DebuggerNonUserCode(), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		private void InitAdapter()
		{
			_adapter = new OracleDataAdapter();
			DataTableMapping item = new DataTableMapping();
			item.SourceTable = "Table";
			item.DataSetTable = "ScannerVerify";
			item.ColumnMappings.Add("DTNODENAME", "DTNODENAME");
			item.ColumnMappings.Add("KEYUNIQUEUE", "KEYUNIQUEUE");
			item.ColumnMappings.Add("CONCATUNSERNAME", "CONCATUNSERNAME");
			item.ColumnMappings.Add("TRANACTIONSOURCE", "TRANACTIONSOURCE");
			item.ColumnMappings.Add("COUNTEVENTS", "COUNTEVENTS");
			_adapter.TableMappings.Add(item);
		}

		[DebuggerNonUserCode(), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		private void InitConnection()
		{
			_connection = new OracleConnection();
		}

		[DebuggerNonUserCode(), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		private void InitCommandCollection()
		{
			_commandCollection = new OracleCommand[1];
			_commandCollection[0] = new OracleCommand();
			_commandCollection[0].Connection = Connection;
			_commandCollection[0].CommandText = "Select Distinct DTNODENAME, KEYUNIQUEUE, CONCATUNSERNAME, TRANACTIONSOURCE, COUNTEVENTS From (Select Decode(T3.DISPENSEVERIFIED, 99, 'Scanner', 100, 'Not', 101, 'User', 'Not') c11, Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME) c12, Concat(Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), T2.USERCARDNUMBER) c13, T1.NODENAME c14, Count(Distinct T3.EVENTKEY) COUNTEVENTS From STATUS T5, ((EVENT T3 Left Outer Join(APPLICATION T6 Left Outer Join NODE T1 On T6.NODEKEY = T1.NODEKEY) On T3.APPLICATIONKEY = T6.APPLICATIONKEY) Left Outer Join USERS T2 On T3.USERKEY = T2.USERKEY) Left Outer Join BARCODE T4 On T3.SUPPLYKEY = T4.TABLEKEY And 51 = T4.BARCODETYPE Where T3.EVENTSTATUS = T5.STATUSKEY And (T3.APPLICATIONKEY In (:APPKEY) AND T1.DEPARTMENTKEY = :DEPT And ('Registered' = 'ALL' Or Not T4.BARCODE Is Null) And T3.EVENTDATE >= To_Date(:STARTDATE, 'YYYY-MM-DD HH24:MI:SS') And T3.EVENTDATE <= To_Date(:ENDDATE, 'YYYY-MM-DD HH24:MI:SS') And (T3.EVENTSTATUS = 16 Or T3.EVENTSTATUS = 33 Or T3.EVENTSTATUS = 25 Or T3.EVENTSTATUS = 105 Or T3.EVENTSTATUS = 92) And Not T3.DISPENSEVERIFIED Is Null And T5.STATUSTYPE <> 'P') Group By Decode(T3.DISPENSEVERIFIED, 99, 'Scanner', 100, 'Not', 101, 'User', 'Not'), Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), Concat(Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), T2.USERCARDNUMBER), T1.NODENAME) D2, (Select Decode(T3.DISPENSEVERIFIED, 99, 'Scanner', 100, 'Not', 101, 'User', 'Not') TRANACTIONSOURCE, Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME) CONCATUNSERNAME, Concat(Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), T2.USERCARDNUMBER) KEYUNIQUEUE, T1.NODENAME DTNODENAME, Decode(T3.LINKKEY, Null, 1, Decode(T3.EVENTSTATUS, 16, 1, 25, 1, 12, 1, 20, 1, 92, 1, 15, 1, Decode(T5.STATUSTYPE, 'P', 1, 0))) c20, DECODE(SIGN(T3.QUANTITY), 0, 1) ABS_QTY, DECODE(T3.DISCREPANCYFLAG, 'Y', 1, 0) DISCREPANCY From STATUS T5, ((EVENT T3 Left Outer Join(APPLICATION T6 Left Outer Join NODE T1 On T6.NODEKEY = T1.NODEKEY) On T3.APPLICATIONKEY = T6.APPLICATIONKEY) Left Outer Join USERS T2 On T3.USERKEY = T2.USERKEY) Left Outer Join BARCODE T4 On T3.SUPPLYKEY = T4.TABLEKEY And 51 = T4.BARCODETYPE Where T3.EVENTSTATUS = T5.STATUSKEY And (T3.APPLICATIONKEY In (:APPKEY) And ('Registered' = 'ALL' Or Not T4.BARCODE Is Null) And T3.EVENTDATE >= To_Date(:STARTDATE, 'YYYY-MM-DD HH24:MI:SS') And T3.EVENTDATE <= To_Date(:ENDDATE, 'YYYY-MM-DD HH24:MI:SS') And (T3.EVENTSTATUS = 16 Or T3.EVENTSTATUS = 33 Or T3.EVENTSTATUS = 25 Or T3.EVENTSTATUS = 105 Or T3.EVENTSTATUS = 92) And Not T3.DISPENSEVERIFIED Is Null And T5.STATUSTYPE <> 'P')) D1 Where (D1.DTNODENAME = D2.c14 Or D1.DTNODENAME Is Null And D2.c14 Is Null) And (D1.KEYUNIQUEUE = D2.c13 Or D1.KEYUNIQUEUE Is Null And D2.c13 Is Null) And (D1.CONCATUNSERNAME = D2.c12 Or D1.CONCATUNSERNAME Is Null And D2.c12 Is Null) And (D1.TRANACTIONSOURCE = D2.c11 Or D1.TRANACTIONSOURCE Is Null And D2.c11 Is Null) Order By D1.DTNODENAME, D1.KEYUNIQUEUE, D1.CONCATUNSERNAME, D1.TRANACTIONSOURCE";
			_commandCollection[0].CommandType = CommandType.Text;
			_commandCollection[0].Parameters.Add(new OracleParameter("DEPT", OracleType.Number, 22, ParameterDirection.Input, "", DataRowVersion.Current, false, null));
			_commandCollection[0].Parameters.Add(new OracleParameter("STARTDATE", OracleType.VarChar, 19, ParameterDirection.Input, "", DataRowVersion.Current, false, null));
			_commandCollection[0].Parameters.Add(new OracleParameter("ENDDATE", OracleType.VarChar, 19, ParameterDirection.Input, "", DataRowVersion.Current, false, null));
			_commandCollection[0].Parameters.Add(new OracleParameter("APPKEY", OracleType.Int16, 0, ParameterDirection.Input, "", DataRowVersion.Current, false, null));
		}

		[HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Fill, true), DebuggerNonUserCode(), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		public virtual int Fill(ScannerVerify.ScannerVerifyDataTable dataTable, decimal? DEPT, DateTime STARTDATE, DateTime ENDDATE, short? APPKEY)
		{
			Adapter.SelectCommand = CommandCollection[0];
			if (DEPT.HasValue)
			{
				Adapter.SelectCommand.Parameters[0].Value = DEPT.Value;
			}
			else
			{
				Adapter.SelectCommand.Parameters[0].Value = DBNull.Value;
			}
			Adapter.SelectCommand.Parameters[1].Value = STARTDATE.ToString("yyyy-MM-dd HH:mm:ss");
			Adapter.SelectCommand.Parameters[2].Value = ENDDATE.ToString("yyyy-MM-dd HH:mm:ss");
			if (APPKEY.HasValue)
			{
				Adapter.SelectCommand.Parameters[3].Value = APPKEY.Value;
			}
			else
			{
				Adapter.SelectCommand.Parameters[3].Value = DBNull.Value;
			}
			if (ClearBeforeFill)
			{
				dataTable.Clear();
			}
			int result = Adapter.Fill(dataTable);
			return result;
		}

		[HelpKeyword("vs.data.TableAdapter"), DataObjectMethod(DataObjectMethodType.Select, true), DebuggerNonUserCode(), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		public virtual ScannerVerify.ScannerVerifyDataTable GetData(decimal? DEPT, DateTime STARTDATE, DateTime ENDDATE, short? APPKEY)
		{
			Adapter.SelectCommand = CommandCollection[0];
			if (DEPT.HasValue)
			{
				Adapter.SelectCommand.Parameters[0].Value = DEPT.Value;
			}
			else
			{
				Adapter.SelectCommand.Parameters[0].Value = DBNull.Value;
			}
			Adapter.SelectCommand.Parameters[1].Value = STARTDATE.ToString("yyyy-MM-dd HH:mm:ss");
			Adapter.SelectCommand.Parameters[2].Value = ENDDATE.ToString("yyyy-MM-dd HH:mm:ss");
			if (APPKEY.HasValue)
			{
				Adapter.SelectCommand.Parameters[3].Value = APPKEY.Value;
			}
			else
			{
				Adapter.SelectCommand.Parameters[3].Value = DBNull.Value;
			}
			ScannerVerify.ScannerVerifyDataTable dataTable = new ScannerVerify.ScannerVerifyDataTable();
			Adapter.Fill(dataTable);
			return dataTable;
		}
	}
}
