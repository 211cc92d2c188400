using Welririx.Core;

namespace Welririx.Billing
{
	public interface IAgingBlocksSetup
	{
		int AgingBlocksKey { get; set; }
		Result LoadByKey();
		Result ValidateAgingBlockOrder();
		Result Add();
		Result Update();
	}

	// ***** The four aging blocks, in days, stored under one key ***** //
	public class AgingBlocksSetup : IAgingBlocksSetup
	{
		private const string m_Table = "AgingBlocksSetup";
		private const long m_AgingBlockOrderErr = 6940999;

		// The row as last read or saved.
		private object[] m_Row;

		public int AgingBlocksKey { get; set; }
		public int AgingBlock1 { get; set; }
		public int AgingBlock2 { get; set; }
		public int AgingBlock3 { get; set; }
		public int AgingBlock4 { get; set; }

		/// <summary>
		/// Reads the row of the key; with none the blocks stay as they are.
		/// </summary>
		public Result LoadByKey()
		{
			Result result = Result.Success;
			result += ServerApplication.Database.Select( m_Table, AgingBlocksKey, out m_Row );
			if( m_Row != null )
			{
				AgingBlock1 = (int)m_Row[0];
				AgingBlock2 = (int)m_Row[1];
				AgingBlock3 = (int)m_Row[2];
				AgingBlock4 = (int)m_Row[3];
			}
			return result;
		}

		public Result ValidateAgingBlockOrder()
		{
			Result result = Result.Success;
			if( !(AgingBlock1 < AgingBlock2 && AgingBlock2 < AgingBlock3 && AgingBlock3 < AgingBlock4) )
			{
				result += new Result( this,
					m_AgingBlockOrderErr,
					ResultSeverity.Error,
					ServerApplication.Strings.LoadLocalString("AgeBlockOrderErr") );
			}
			return result;
		}

		public Result Add()
		{
			return Save( null );
		}

		public Result Update()
		{
			return Save( m_Row );
		}

		/// <summary>
		/// Stores the blocks if the stored row is still the one read (none, for an Add); the saved row
		/// then counts as the one read.
		/// </summary>
		private Result Save(object[] read)
		{
			object[] row = { AgingBlock1, AgingBlock2, AgingBlock3, AgingBlock4 };
			Result result = Result.Success;
			result += ServerApplication.Database.Store( m_Table, AgingBlocksKey, read, row );
			if( result.IsSuccess )
			{
				m_Row = row;
			}
			return result;
		}
	}
}
