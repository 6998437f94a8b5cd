/*
 * Sends one request that sets network devices from match information, then waits for its reply and
 * takes the reply's values as the sequence's result. ExecSequence sends the request from the start
 * state, then polls received replies. A final reply either moves the state to SEQ_STATE_INIT,
 * which Cycle reports as success, or fails the step; for one lock result code the user is also
 * shown a localized message. In both cases Vals is replaced with the reply's values before Cycle
 * reports the result.
 */
using Designer.Common;
using Designer.Connector;
using Northwoods.Go;
using System.Collections.Generic;

namespace Designer.Sequence
{
	internal class Sequence_NetworkDevicesSetForMatchInfo : Sequence
	{
		public enum SEQ_STATE
		{
			SEQ_STATE_INIT = 0,
			SEQ_STATE_START,
			SEQ_STATE_WAIT_SET_NETWORK_DEVICES_FOR_MATCH_INFO,
			SEQ_STATE_NUM,
		}

		/// <summary>
		/// A result code checked separately from the generic failure so that a dedicated localized
		/// error message can be shown.
		/// </summary>
		private const uint SEQ_RESULT_FLAG_FAILED_DANTE_LOCK = 0x8000000B;

		public SEQ_STATE SeqState { get { return m_seqState; } }
		/// <summary>
		/// Starts at SEQ_STATE_START; SEQ_STATE_INIT marks completion.
		/// </summary>
		private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cmdInfo"></param>
		/// <param name="seq"></param>
		/// <param name="waitCursor"></param>
		public Sequence_NetworkDevicesSetForMatchInfo(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
			: base(cmdInfo, seq, waitCursor)
		{
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~Sequence_NetworkDevicesSetForMatchInfo()
		{
		}


		/// <summary>
		/// シーケンスが走行できるかどうかを返す
		/// </summary>
		/// <returns>true:走行可、false:走行不可</returns>
		protected override bool CanExecSequence()
		{
			return base.CanExecSequence();
		}

		/// <summary>
		/// シーケンス走行
		/// </summary>
		protected override void Cycle()
		{
			if (this.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
			{
				if (ExecSequence())
				{
					if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
					{
						SendResult(Sequence.SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100);
					}
				}
				else
				{
					// On failure, Vals may already hold the reply's values, because the wait step
					// replaces them on both outcomes.
					SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
				}
			}

			base.Cycle();
		}

		/// <summary>
		/// コマンド処理を強制終了させる
		/// </summary>
		protected override void Timeout()
		{
			// A timeout is reported as failure with the current Key and Vals.
			SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals);
		}

		private bool ExecSequence()
		{
			bool retval = true;

			switch (m_seqState)
			{
			case SEQ_STATE.SEQ_STATE_START:
				retval = SeqStart();
				break;

			case SEQ_STATE.SEQ_STATE_WAIT_SET_NETWORK_DEVICES_FOR_MATCH_INFO:
				retval = SeqWaitSetNetworkDevicesForMatchInfo();
				break;

			default:
				retval = false;
				break;
			}

			return retval;
		}


		/// <returns>true:成功、false:しっぱい</returns>
		private bool SeqStart()
		{
			// The start state only sends the request, through a method shaped like the add-devices
			// sequence but using the match-info command.
			return SeqAddNetworkDevices();
		}

		/// <returns>true:成功、false:しっぱい</returns>
		private bool SeqAddNetworkDevices()
		{
			bool retval = true;

			// Send set network devices match info command to ASC
			retval = ConnectorInterface.request(RequestID, ConnectorInterface.CMD_SET_NETWORK_DEVICES_FOR_MATCH_INFO, Key, Vals);

			// Moves to waiting only when ConnectorInterface.request returns true; otherwise Cycle
			// reports failure in this cycle.
			if (retval == true)
			{
				// Next sequence state.
				retval = NextState(SEQ_STATE.SEQ_STATE_WAIT_SET_NETWORK_DEVICES_FOR_MATCH_INFO);
			}

			return retval;
		}

		/// <returns>true:成功、false:しっぱい</returns>
		private bool SeqWaitSetNetworkDevicesForMatchInfo()
		{
			bool retval = true;

			List<SequenceCommandInfo> SequenceCommandInfoListToBeRegistered = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref SequenceCommandInfoListToBeRegistered);

			// An empty poll returns true and keeps waiting until a reply arrives or Timeout fires.
			if (SequenceCommandInfoListToBeRegistered.Count == 0)
			{
                return true;
			}

			foreach (SequenceCommandInfo sci in SequenceCommandInfoListToBeRegistered)
			{
				// Only final replies for this RequestID and the match-info command are handled;
				// everything else is skipped.
				if (sci.RequestID != RequestID || sci.Cmd != ConnectorInterface.CMD_SET_NETWORK_DEVICES_FOR_MATCH_INFO ||
					sci.Result == Sequence.SEQ_RESULT_FLAG_EXCUTEING)
				{
					continue;
				}
				else if (sci.Result == SEQ_RESULT_FLAG_FAILED_DANTE_LOCK)
				{
					// The lock error is checked before the generic failure, so it gets its own
					// localized message.
					string errorMsg = localizer.GetMessage(localizer.TR_KEY_NETWORK_DEVICE_SET_UNIT_ID_DANTE_LOCK, null);
					// The message box is shown only when the localizer returns a non-empty text,
					// but the step fails either way.
					if (errorMsg != string.Empty)
					{
						ShowMessageBox("error", errorMsg);
					}
					retval = false;
				}
				else if (sci.Result == Sequence.SEQ_RESULT_FLAG_FAILED)
				{
					retval = false;
				}

				// The list currently held in Vals is emptied before Vals is pointed at the reply's
				// list. Cycle then reports the reply's values on success and on failure.
				Vals.Clear();
				Vals = sci.Vals;

				// After a failure in the batch, later matching replies still replace Vals but no
				// longer advance the state.
				if (retval == true)
				{
					retval = NextState(SEQ_STATE.SEQ_STATE_INIT);
				}
			}

			return retval;
		}

		private bool NextState(SEQ_STATE seqState)
		{
			bool retval = true;

			m_seqState = seqState;

			NextStep();

			if (m_seqState != SEQ_STATE.SEQ_STATE_INIT)
			{
				// Entering the waiting state (2) reports 100 / 3 * 2 = 66.67, truncated to 66.
				// INIT sends no progress, because Cycle sends the 100 percent success result.
				float percent = (float)(100.0f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)m_seqState;
				SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)percent);
			}

			return retval;
		}
	}
}
