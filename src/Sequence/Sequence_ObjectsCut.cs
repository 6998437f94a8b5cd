/*
 * Performs a cut as two child sequences run one after the other: a Sequence_ObjectsCopy, then a
 * Sequence_ObjectsDel. Each child is built from SeqCmd.Copy() with Cmd cleared and this sequence
 * as parent. CanExecSequence first refuses, with a warning, when Vals holds an online device on a
 * project sheet, or an audio component shown in control mode on a free-config sheet's Control
 * layer. While a child runs, Cycle forwards every received reply to it. When the child stops, its
 * SeqState decides between failing and moving on, and the sequence finishes in SEQ_STATE_INIT
 * after the delete child ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Northwoods.Go;
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Diagram;

namespace Designer.Sequence
{
    class Sequence_ObjectsCut : Sequence
    {
        /// <summary>
        /// SEQ_STATE_NUM is only a count for progress scaling; SEQ_STATE_INIT is also the finished
        /// state.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_SEQEND_COPY_OBJECTS,
            SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS,

            SEQ_STATE_NUM
        };

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at SEQ_STATE_START, so the first running Cycle creates the copy child.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Each child stays null until its phase starts, and each wait method reads only the child
        /// of its own phase.
        /// </summary>
        private Sequence_ObjectsCopy m_seqCptCopy;
        private Sequence_ObjectsDel m_seqCptDel;


        ///////////////////////////////////////////////////////////////////////////////////////////
        // client - creator
        ///////////////////////////////////////////////////////////////////////////////////////////
        public Sequence_ObjectsCut(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor, 0)
        {
        }

        ~Sequence_ObjectsCut()
        {
        }

        protected override bool CanExecSequence()
        {
            // The objects to cut are read from Vals under the "obj" key, so an empty Vals is
            // refused.
            if (Vals.Count <= 0)
            {
                return false;
            }

            // view exist check
            if (!Key.ContainsKey("view"))
            {
                return false;
            }

            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            // Only project and free-config sheets have extra checks; any other view passes here.
            bool bRet = true;
            if (view is ProjectDrawView)
            {
                bRet = this.CanExecSequenceForProjectSheet(view as ProjectDrawView);

            }
            else if (view is DeviceFreeConfigDrawView)
            {
                bRet = this.CanExecSequenceForDeviceFreeConfigSheet(view as DeviceFreeConfigDrawView);

            }

            return bRet;
        }

        /// <summary>
        /// Needs at least one selected IDesignerObject that is self-contained. After that, any
        /// DeviceNode in Vals with Status online blocks the cut with a warning, and the scan stops
        /// at the first one found.
        /// </summary>
        protected virtual bool CanExecSequenceForProjectSheet(ProjectDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            bool bExistSelfContained = false;
            foreach (var obj in view.Selection)
            {
                var iObj = obj as IDesignerObject;
                if (iObj != null)
                {
                    if (iObj.IsSelfContained)
                    {
                        bExistSelfContained = true;
                    }
                }
            }

            if (!bExistSelfContained)
            {
                return false;
            }

            bool bExistOnlineDev = false;
            foreach (var dic in this.Vals)
            {
                if (dic.ContainsKey("obj"))
                {
                    DeviceNode obj = dic["obj"] as DeviceNode;
                    if (obj != null)
                    {
                        if (obj.Status == "online")
                        {
                            bExistOnlineDev = true;
                            break;
                        }
                    }
                }
            }

            if (bExistOnlineDev)
            {
                string msg = localizer.GetMessage(localizer.TR_KEY_ONLINE_DEVICE_DELETE);
                this.ShowMessageBox("warning", msg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// On the Control layer, a ProcessorComponentNode in Vals whose database type is
        /// AudioComponent and whose display mode is control blocks the cut with a warning. Other
        /// layers have no restriction here.
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(DeviceFreeConfigDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            var doc = view.Document as DeviceFreeConfigDocument;
            if (doc == null)
            {
                return false;
            }

            if (doc.SheetLayer == "Control")
            {
                bool existAudioCpt = false;
                foreach (var dic in this.Vals)
                {
                    if (dic.ContainsKey("obj"))
                    {
                        ProcessorComponentNode obj = dic["obj"] as ProcessorComponentNode;
                        if (obj != null)
                        {
                            DBProcessorComponent info = obj.DatabaseInfo as DBProcessorComponent;
                            if (info != null)
                            {
                                if (info.Type == "AudioComponent")
                                {
                                    if (obj.ObjectDispMode == "control")
                                    {
                                        existAudioCpt = true;
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }

                if (existAudioCpt)
                {
                    string msg = localizer.GetMessage(localizer.TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DELETE);
                    this.ShowMessageBox("warning", msg);
                    return false;
                }


            }

            return true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        protected override void Cycle()
        {
            // エラー、又は処理中の状態か
            if (this.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // Success is sent only in the pass where the delete child has ended and NextState
                // has set SEQ_STATE_INIT.
                if (this.ExecSequence())
                {
                    // シーケンスが終了しているか
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");

                    }

                }
                else
                {
                    // リザルトにエラーを設定
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");

                }
            }

            // 基底クラスの処理の呼び出し
            base.Cycle();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool ExecSequence()
        {
            bool bRet = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    bRet = this.SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_COPY_OBJECTS:
                    bRet = this.SeqWaitCopyObjects();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS:
                    bRet = this.SeqWaitDelObjects();
                    break;

                default:
                    //状態が異常値
                    bRet = false;
                    break;
            }

            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqStart()
        {
            return SeqCopyObjects();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqCopyObjects()
        {
            bool bRet = true;

            SequenceCommandInfo cmdInfo = this.SeqCmd.Copy();
            cmdInfo.Cmd = string.Empty; // for ignore handle
            m_seqCptCopy = new Sequence_ObjectsCopy(cmdInfo, this);
            if (m_seqCptCopy == null)
            {
                bRet = false;
            }

            if (bRet)
            {
                // The copy child is only created here; it is fed and checked in
                // SeqWaitCopyObjects.
                bRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_COPY_OBJECTS);
            }


            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqWaitCopyObjects()
        {
            bool bRet = true;

            // While the child runs, every reply popped from this sequence's queue is pushed to it
            // unfiltered. The child's SeqWaitCopyObjects does the RequestID, command and Result
            // filtering.
            if (m_seqCptCopy.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // 受信情報を移管する
                List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref cmdInfos);
                foreach (var cmdInfo in cmdInfos)
                {
                    m_seqCptCopy.PushReceiveInfo(cmdInfo);
                }

            }
            else
            {
                // ラインがエラーで終了したか
                if (m_seqCptCopy.SeqState != 0)
                {
                    // 0 is Sequence_ObjectsCopy.SEQ_STATE_INIT, which the child reaches only after
                    // a successful reply. A child stopped in any other state fails the cut, and
                    // the delete child is then never created.
                    bRet = false;

                }
                else
                {
                    // 次のフェイズへ
                    bRet = this.SeqDelObjects();

                }
            }


            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqDelObjects()
        {
            bool bRet = true;

            SequenceCommandInfo cmdInfo = this.SeqCmd.Copy();
            cmdInfo.Cmd = string.Empty; // for ignore handle
            // Created only after the copy child finished in its INIT state, so the delete never
            // begins before the copy has completed.
            m_seqCptDel = new Sequence_ObjectsDel(cmdInfo, this);
            if (m_seqCptDel == null)
            {
                bRet = false;
            }

            if (bRet)
            {
                bRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQEND_DEL_OBJECTS);
            }


            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqWaitDelObjects()
        {
            bool bRet = true;

            // Same forwarding as in SeqWaitCopyObjects, now to the delete child.
            if (m_seqCptDel.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // 受信情報を移管する
                List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref cmdInfos);
                foreach (var cmdInfo in cmdInfos)
                {
                    m_seqCptDel.PushReceiveInfo(cmdInfo);
                }

            }
            else
            {
                // ラインがエラーで終了したか
                if (m_seqCptDel.SeqState != 0)
                {
                    // A delete child that stopped with a nonzero SeqState fails the cut.
                    bRet = false;

                }
                else
                {
                    // 次のフェイズへ
                    bRet = this.NextState(SEQ_STATE.SEQ_STATE_INIT);

                }
            }

            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool NextState(SEQ_STATE seqState)
        {
            bool bRet = true;

            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // Same left-to-right integer arithmetic as in Sequence_ObjectsCopy, but with
                // SEQ_STATE_NUM = 4. 100 / 4 = 25, so the copy wait (2) reports 50 and the delete
                // wait (3) reports 75.
                float progress = 100 /(int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress, "");
            }

            return bRet;
        }
        
    }
}
