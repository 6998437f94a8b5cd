/*
 * Edits a fade time as separate hour, minute and second parts, each shown on a dial and an input
 * label, and reports the total in seconds through FadeTime. The constructor first builds the
 * controls and scales them by an integer factor read from ConnecterInterface. It then gives each
 * dial and label pair one shared change action, plus increment and decrement actions and limit and
 * step functions. Finally it splits the initial value into parts and pushes each part through its
 * change action. Every action writes one of three shared fields and copies the clamped result back
 * to both controls of that part. An hour value of 3 forces minutes and seconds to zero, so the
 * total never exceeds 10800 seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Designer.Core;

namespace Designer
{
	/// <summary>
	/// FadeTime編集ダイアログ
	/// </summary>
	public class FadeTimeDialog : Form
	{
		/// <summary>
		/// Lower bound shared by hours, minutes and seconds; GetFadeTimeMin hands it to all six
		/// controls and every clamp uses it.
		/// </summary>
		private const float FADETIME_MIN = 0.0f;

		/// <summary>
		/// Seconds move in 0.1 steps and are rounded to one decimal, so 59.9 is the largest value
		/// below a full minute.
		/// </summary>
		private const float FADETIME_SEC_MAX	= 59.9f;
		private const float FADETIME_MIN_MAX	= 59;
		/// <summary>
		/// Hour ceiling; an hour value of 3 also zeroes minutes and seconds in the hour actions,
		/// which caps FadeTime at 3 × 3600 = 10800.
		/// </summary>
		private const float FADETIME_HOUR_MAX	= 3;
		private const float FADETIME_SEC_STEP	= 0.1f;
		/// <summary>
		/// Step for minutes and hours, and the amount their Inc and Dec actions add or subtract.
		/// </summary>
		private const float FADETIME_STEP		= 1;

		/// <summary>FADE Time 秒部分の値を保持</summary>
		private float m_fadeTimeSec;
		/// <summary>FADE Time 分部分の値を保持</summary>
		private float m_fadeTimeMin;
		/// <summary>FADE Time 時間部分の値を保持</summary>
		private float m_fadeTimeHour;

		/// <summary>
		/// FadeTimeの取得
		/// </summary>
		public float FadeTime
		{
			get
			{
				// Sums the parts into seconds, e.g. 2 h, 30 m, 12.3 s gives 7200 + 1800 + 12.3 =
				// 9012.3.
				return ((m_fadeTimeHour * 3600.0f) + (m_fadeTimeMin * 60.0f) + (m_fadeTimeSec));
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fadeTime">設定(初期値)</param>
		public FadeTimeDialog(float fadeTime)
		{
			// Must run first, since DlgScaling and every Setup call below use the controls it
			// creates.
			InitializeComponent();

			DlgScaling();

			// Each change action is created once and given to both the dial and the label of its
			// part, so editing either control updates the same field and both displays.
			Action<float> sec_action = GetFadeTimeChangeAction_Sec();
			Action<float> min_action = GetFadeTimeChangeAction_Min();
			Action<float> hour_action = GetFadeTimeChangeAction_Hour();

			// ダイアルの登録
			dial_sec.Setup(sec_action,
						GetFadeTimeIncAction_Sec(),
						GetFadeTimeDecAction_Sec(),
						GetFadeTimeMax_Sec(),
						GetFadeTimeMin(),
						GetFadeTimeStep_Sec());
			// Receives the same change action, Inc and Dec actions and limits as dial_sec, so the
			// label and dial stay in step.
			label_sec.Setup(sec_action,
							GetFadeTimeIncAction_Sec(),
							GetFadeTimeDecAction_Sec(),
							GetFadeTimeMax_Sec(),
							GetFadeTimeMin(),
							"s",
							1);

			// Minutes and hours use the whole-number step, unlike seconds, which use
			// FADETIME_SEC_STEP.
			dial_min.Setup(min_action,
							GetFadeTimeIncAction_Min(),
							GetFadeTimeDecAction_Min(),
							GetFadeTimeMax_Min(),
							GetFadeTimeMin(),
							GetFadeTimeStep());
			label_min.Setup(min_action,
							GetFadeTimeIncAction_Min(),
							GetFadeTimeDecAction_Min(),
							GetFadeTimeMax_Min(),
							GetFadeTimeMin(),
							"m",
							0);

			dial_hour.Setup(hour_action,
							GetFadeTimeIncAction_Hour(),
							GetFadeTimeDecAction_Hour(),
							GetFadeTimeMax_Hour(),
							GetFadeTimeMin(),
							GetFadeTimeStep());
			label_hour.Setup(hour_action,
							GetFadeTimeIncAction_Hour(),
							GetFadeTimeDecAction_Hour(),
							GetFadeTimeMax_Hour(),
							GetFadeTimeMin(),
							"h",
							0);

			// 初期値に設定
			float min_value = 0.0f;
			float hour_value = 0.0f;
			float sec_value = 0.0f;
			// Example: 3725.5 splits into 1 h, 2 m, 5.5 s. For 14000, h = 3, secondsAfterHours = 3200, m = 53
			// and s = 20.
			ConvertFadeTimeToHMS(out hour_value,out min_value,out sec_value,fadeTime);
			// Hours are applied last on purpose. The seconds and minutes actions test
			// m_fadeTimeHour while it still holds its default of 0, so they keep their values.
			// Then hour_action clamps the hours and zeroes the other parts if the hours reach 3.
			// For example, 14000 ends as 3 h 0 m 0 s.
			sec_action(sec_value);
			min_action(min_value);
			hour_action(hour_value);

			// ダブルバッファを有効にする
			SetStyle(ControlStyles.OptimizedDoubleBuffer
					| ControlStyles.UserPaint
					| ControlStyles.AllPaintingInWmPaint
					| ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// フォーカス取得時にパネルのカウンタをリセット
		/// </summary>
		/// <param name="sender">送信元コントロール</param>
		/// <param name="e">イベント状態</param>
		private void control_Enter(object sender, EventArgs e)
		{
			// Wired to the Enter event of the OK and Cancel buttons and of label_sec and dial_sec;
			// a sender that is not a Control leaves the panel untouched.
			Control control = sender as Control;

			if (control == null)
			{
				return;
			}

			// Refresh repaints the panel right away, so the reset counter is shown at once.
			fadeTimePanel1.ResetCounter();
			fadeTimePanel1.Refresh();
		}

		/// <summary>
		/// 表示直後の処理
		/// </summary>
		/// <param name="e">状態</param>
		protected override void OnShown(EventArgs e)
		{
			// Pairs with OnClosing: the panel's focus timer starts once the dialog is visible, and
			// focus goes to the seconds dial.
			fadeTimePanel1.FocusTimerStart();
			dial_sec.Focus();
			base.OnShown(e);
		}

		/// <summary>
		/// ダイアログ終了処理
		/// </summary>
		/// <param name="e">状態</param>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Stops the timer started in OnShown before the base class handles closing.
			fadeTimePanel1.FocusTimerStop();
			base.OnClosing(e);
		}

		/// <summary>
		/// 空白部クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FadeTimeDialog_Click(object sender, EventArgs e)
		{
			// Clicking empty space on the form or the panel moves focus to the form itself, away
			// from the dials and labels.
			this.Focus();
		}

		/// <summary>
		/// 空白部クリック
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void fadeTimePanel1_Click(object sender, EventArgs e)
		{
			this.Focus();
		}

		/// <summary>
		/// FadeTimeを時間、分、秒に変換
		/// </summary>
		/// <param name="h"></param>
		/// <param name="m"></param>
		/// <param name="s"></param>
		/// <param name="fadetime"></param>
		/// <returns></returns>
		private bool ConvertFadeTimeToHMS(out float h,out float m,out float s,float fadetime)
		{
			//初期化
			h = 0.0f;
			m = 0.0f;
			s = 0.0f;

			// 値がないので無処理
			if (fadetime <= 0)
				return true;

			// Hours are floored first, then minutes come from the remainder, and seconds keep any
			// fraction; e.g. 7261.25 gives h = 2, remainder 61.25, m = 1, s = 1.25. No ceiling is
			// applied here, because the change actions clamp the parts. Every path returns true,
			// and zero or negative input leaves all three parts at 0.
			h = (float)Math.Floor(fadetime / 3600);
			float secondsAfterHours = fadetime - (h * 3600);

			m = (float)Math.Floor(secondsAfterHours / 60);
			s = secondsAfterHours - (m * 60);

			return true;
		}

		/// <summary>
		/// ダイアログスケーリング処理
		/// </summary>
		private void DlgScaling()
		{
			//ワールドのスケーリング取得
			Dictionary<string , object> cmddata = new Dictionary<string , object>();
			// The factor arrives in the dictionary under "worldScale" and is parsed as an int; the
			// dictionary indexer throws if that key is absent, and int.Parse throws if the text is
			// not a whole number.
			ConnecterInterface.get("cmd_worldScale" , ref cmddata);
			int worldScale = int.Parse(cmddata["worldScale"].ToString());

			//各パーツのスケーリング
			fadeTimePanel1.Size = new Size(fadeTimePanel1.Size.Width * worldScale , fadeTimePanel1.Size.Height * worldScale);

			// Hours
			label1.Location = new Point(label1.Location.X * worldScale , label1.Location.Y * worldScale);
			label1.Size = new Size(label1.Size.Width * worldScale , label1.Size.Height * worldScale);
			// Labels get a new font whose point size is multiplied by the factor, always in
			// regular style.
			label1.Font = new Font(label1.Font.FontFamily , label1.Font.Size * worldScale , FontStyle.Regular , GraphicsUnit.Point , ((byte)(0)));

			// Minutes
			label2.Location = new Point(label2.Location.X * worldScale , label2.Location.Y * worldScale);
			label2.Size = new Size(label2.Size.Width * worldScale , label2.Size.Height * worldScale);
			label2.Font = new Font(label2.Font.FontFamily , label2.Font.Size * worldScale , FontStyle.Regular , GraphicsUnit.Point , ((byte)(0)));

			// Seconds
			label3.Location = new Point(label3.Location.X * worldScale , label3.Location.Y * worldScale);
			label3.Size = new Size(label3.Size.Width * worldScale , label3.Size.Height * worldScale);
			label3.Font = new Font(label3.Font.FontFamily , label3.Font.Size * worldScale , FontStyle.Regular , GraphicsUnit.Point , ((byte)(0)));

			// Hour Label
			label_hour.Location = new Point(label_hour.Location.X * worldScale , label_hour.Location.Y * worldScale);
			label_hour.Size = new Size(label_hour.Size.Width * worldScale , label_hour.Size.Height * worldScale);
			label_hour.Font = new Font(label_hour.Font.FontFamily , label_hour.Font.Size * worldScale , FontStyle.Regular , GraphicsUnit.Point , ((byte)(0)));

			// Hour Dial
			dial_hour.Location = new Point(dial_hour.Location.X * worldScale , dial_hour.Location.Y * worldScale);
			dial_hour.Size = new Size(dial_hour.Size.Width * worldScale , dial_hour.Size.Height * worldScale);
			// Dials get no font; they receive the factor through their scale property instead.
			dial_hour.scale = worldScale;

			// Min Label
			label_min.Location = new Point(label_min.Location.X * worldScale , label_min.Location.Y * worldScale);
			label_min.Size = new Size(label_min.Size.Width * worldScale , label_min.Size.Height * worldScale);
			label_min.Font = new Font(label_min.Font.FontFamily , label_min.Font.Size * worldScale , FontStyle.Regular , GraphicsUnit.Point , ((byte)(0)));

			// Min Dial
			dial_min.Location = new Point(dial_min.Location.X * worldScale , dial_min.Location.Y * worldScale);
			dial_min.Size = new Size(dial_min.Size.Width * worldScale , dial_min.Size.Height * worldScale);
			dial_min.scale = worldScale;

			// OK Button
			button_OK.Location = new Point(button_OK.Location.X * worldScale , button_OK.Location.Y * worldScale);
			// Buttons are scaled only in position and size.
			button_OK.Size = new Size(button_OK.Size.Width * worldScale , button_OK.Size.Height * worldScale);

			// Cancel Button
			button_Cancel.Location = new Point(button_Cancel.Location.X * worldScale , button_Cancel.Location.Y * worldScale);
			button_Cancel.Size = new Size(button_Cancel.Size.Width * worldScale , button_Cancel.Size.Height * worldScale);

			// Sec display label
			label_sec.Location = new Point(label_sec.Location.X * worldScale , label_sec.Location.Y * worldScale);
			label_sec.Size = new Size(label_sec.Size.Width * worldScale , label_sec.Size.Height * worldScale);
			label_sec.Font = new Font(label_sec.Font.FontFamily , label_sec.Font.Size * worldScale , FontStyle.Regular , GraphicsUnit.Point , ((byte)(0)));

			// Sec Dial
			dial_sec.Location = new Point(dial_sec.Location.X * worldScale , dial_sec.Location.Y * worldScale);
			dial_sec.Size = new Size(dial_sec.Size.Width * worldScale , dial_sec.Size.Height * worldScale);
			dial_sec.scale = worldScale;

			//ダイアログのスケーリング
			this.ClientSize = new Size(this.ClientSize.Width * worldScale , this.ClientSize.Height * worldScale);
		}

		/// <summary>
		/// Get秒スピンコントロールに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get秒スピンコントロールに設定する値を変更するアクション</returns>
		private Action<float> GetFadeTimeChangeAction_Sec()
		{
			return (sec) =>
			{
				// Stores the raw value, then clamps it to 0 to 59.9 and rounds it to one decimal
				// while hours are below 3, e.g. 75 becomes 59.9 and 12.37 becomes 12.4; at 3 hours
				// any input becomes 0.
				m_fadeTimeSec = sec;

				if (m_fadeTimeHour < 3)
				{
					if (m_fadeTimeSec < FADETIME_MIN)
					{
						m_fadeTimeSec = FADETIME_MIN;
					}
					else if (m_fadeTimeSec > FADETIME_SEC_MAX)
					{
						m_fadeTimeSec = FADETIME_SEC_MAX;
					}

					m_fadeTimeSec = (float)System.Math.Round(m_fadeTimeSec, 1, MidpointRounding.AwayFromZero);
				}
				else
				{
					m_fadeTimeSec = 0.0f;
				}

				// Copies the final value back to both controls, so a clamped entry immediately
				// shows its corrected value.
				dial_sec.SetValue(m_fadeTimeSec);
				label_sec.SetValue(m_fadeTimeSec);
			};
		}

		/// <summary>
		/// Get分スピンコントロールに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get分スピンコントロールに設定する値を変更するアクション</returns>
		private Action<float> GetFadeTimeChangeAction_Min()
		{
			return (min) =>
			{
				m_fadeTimeMin = min;

				if (m_fadeTimeHour < 3)
				{
					if (m_fadeTimeMin < FADETIME_MIN)
					{
						m_fadeTimeMin = FADETIME_MIN;
					}
					else if (m_fadeTimeMin > FADETIME_MIN_MAX)
					{
						m_fadeTimeMin = FADETIME_MIN_MAX;
					}

					// Minutes are clamped to 0 to 59 and then rounded away from zero, e.g. 4.5
					// becomes 5.
					m_fadeTimeMin = (float)System.Math.Round(m_fadeTimeMin ,0 ,MidpointRounding.AwayFromZero);
				}
				else
				{
					m_fadeTimeMin = 0;
				}

				dial_min.SetValue(m_fadeTimeMin);
				label_min.SetValue(m_fadeTimeMin);
			};
		}

		/// <summary>
		/// Get時スピンコントロールに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get時スピンコントロールに設定する値を変更するアクション</returns>
		private Action<float> GetFadeTimeChangeAction_Hour()
		{
			return (hour) =>
			{
				// Hours are clamped to 0 to 3 and rounded to a whole number before the ceiling
				// test below.
				m_fadeTimeHour = hour;

				if (m_fadeTimeHour < FADETIME_MIN)
				{
					m_fadeTimeHour = FADETIME_MIN;
				}
				else if (m_fadeTimeHour > FADETIME_HOUR_MAX)
				{
					m_fadeTimeHour = FADETIME_HOUR_MAX;
				}

				m_fadeTimeHour = (float)System.Math.Round(m_fadeTimeHour ,0 ,MidpointRounding.AwayFromZero);

				// Minutes and seconds are zeroed by assigning their fields directly, not through
				// their change actions, and both pairs of controls are updated.
				if (m_fadeTimeHour >= 3)
				{
					m_fadeTimeMin = 0;
					dial_min.SetValue(m_fadeTimeMin);
					label_min.SetValue(m_fadeTimeMin);

					m_fadeTimeSec = 0;
					dial_sec.SetValue(m_fadeTimeSec);
					label_sec.SetValue(m_fadeTimeSec);
				}

				dial_hour.SetValue(m_fadeTimeHour);
				label_hour.SetValue(m_fadeTimeHour);
			};
		}

		/// <summary>
		/// Get秒Incリボンに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get秒Incリボンに設定する値を変更するアクション</returns>
		private Action GetFadeTimeIncAction_Sec()
		{
			return () =>
			{
				// At 3 hours the seconds increment does nothing, which keeps seconds at 0.
				if (m_fadeTimeHour >= 3)
				{
					return;
				}

				m_fadeTimeSec += FADETIME_SEC_STEP;

				if (m_fadeTimeSec > FADETIME_SEC_MAX)
				{
					m_fadeTimeSec = FADETIME_SEC_MAX;
				}

				// Rounding after each add removes float drift from repeated 0.1 steps. Clamping
				// turns 59.9 + 0.1 back into 59.9.
				m_fadeTimeSec = (float)System.Math.Round(m_fadeTimeSec ,1 ,MidpointRounding.AwayFromZero);
				dial_sec.SetValue(m_fadeTimeSec);
				label_sec.SetValue(m_fadeTimeSec);
			};
		}

		/// <summary>
		/// Get分Incリボンに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get分Incリボンに設定する値を変更するアクション</returns>
		private Action GetFadeTimeIncAction_Min()
		{
			return () =>
			{
				if (m_fadeTimeHour >= 3)
				{
					return;
				}

				m_fadeTimeMin += FADETIME_STEP;

				if (m_fadeTimeMin > FADETIME_MIN_MAX)
				{
					m_fadeTimeMin = FADETIME_MIN_MAX;
				}

				m_fadeTimeMin = (float)System.Math.Round(m_fadeTimeMin ,0 ,MidpointRounding.AwayFromZero);
				dial_min.SetValue(m_fadeTimeMin);
				label_min.SetValue(m_fadeTimeMin);
			};
		}

		/// <summary>
		/// Get時Incリボンに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get時Incリボンに設定する値を変更するアクション</returns>
		private Action GetFadeTimeIncAction_Hour()
		{
			return () =>
			{
				// No hour guard is needed here: an increment at 3 clamps back to 3 and zeroes
				// minutes and seconds again.
				m_fadeTimeHour += FADETIME_STEP;

				if (m_fadeTimeHour > FADETIME_HOUR_MAX)
				{
					m_fadeTimeHour = FADETIME_HOUR_MAX;
				}

				m_fadeTimeHour = (float)System.Math.Round(m_fadeTimeHour ,0 ,MidpointRounding.AwayFromZero);

				if (m_fadeTimeHour >= 3)
				{
					m_fadeTimeMin = 0;
					dial_min.SetValue(m_fadeTimeMin);
					label_min.SetValue(m_fadeTimeMin);

					m_fadeTimeSec = 0;
					dial_sec.SetValue(m_fadeTimeSec);
					label_sec.SetValue(m_fadeTimeSec);
				}

				dial_hour.SetValue(m_fadeTimeHour);
				label_hour.SetValue(m_fadeTimeHour);
			};
		}

		/// <summary>
		/// Get秒Decコントロールに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get秒Decコントロールに設定する値を変更するアクション</returns>
		private Action GetFadeTimeDecAction_Sec()
		{
			return () =>
			{
				// There is no hour guard; at 3 hours the seconds are already 0, and the clamp
				// keeps them there.
				m_fadeTimeSec -= FADETIME_SEC_STEP;

				if (m_fadeTimeSec < FADETIME_MIN)
				{
					m_fadeTimeSec = FADETIME_MIN;
				}

				m_fadeTimeSec = (float)System.Math.Round(m_fadeTimeSec ,1 ,MidpointRounding.AwayFromZero);
				dial_sec.SetValue(m_fadeTimeSec);
				label_sec.SetValue(m_fadeTimeSec);
			};
		}

		/// <summary>
		/// Get分Decコントロールに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get分Decコントロールに設定する値を変更するアクション</returns>
		private Action GetFadeTimeDecAction_Min()
		{
			return () =>
			{
				m_fadeTimeMin -= FADETIME_STEP;

				if (m_fadeTimeMin < FADETIME_MIN)
				{
					m_fadeTimeMin = FADETIME_MIN;
				}

				m_fadeTimeMin = (float)System.Math.Round(m_fadeTimeMin ,0 ,MidpointRounding.AwayFromZero);
				dial_min.SetValue(m_fadeTimeMin);
				label_min.SetValue(m_fadeTimeMin);
			};
		}

		/// <summary>
		/// Get時Decコントロールに設定する値を変更するアクションを取得
		/// </summary>
		/// <returns>Get時Decコントロールに設定する値を変更するアクション</returns>
		private Action GetFadeTimeDecAction_Hour()
		{
			return () =>
			{
				// Going from 3 to 2 hours leaves minutes and seconds at 0; their earlier values
				// are not restored.
				m_fadeTimeHour -= FADETIME_STEP;

				if (m_fadeTimeHour < FADETIME_MIN)
				{
					m_fadeTimeHour = FADETIME_MIN;
				}

				m_fadeTimeHour = (float)System.Math.Round(m_fadeTimeHour ,0 ,MidpointRounding.AwayFromZero);
				dial_hour.SetValue(m_fadeTimeHour);
				label_hour.SetValue(m_fadeTimeHour);
			};
		}

		/// <summary>
		/// Get秒Maxに返す値を取得するFuncを取得
		/// </summary>
		/// <returns>Get秒Maxコントロールに返す値を取得するFunc</returns>
		private Func<float> GetFadeTimeMax_Sec()
		{
			// Each limit or step function returns a fixed constant. The seconds maximum stays 59.9
			// even at 3 hours; the change and Inc actions enforce the zero instead.
			return () => FADETIME_SEC_MAX;
		}

		/// <summary>
		/// Get分Maxに返す値を取得するFuncを取得
		/// </summary>
		/// <returns>Get分Maxコントロールに返す値を取得するFunc</returns>
		private Func<float> GetFadeTimeMax_Min()
		{
			return () => FADETIME_MIN_MAX;
		}

		/// <summary>
		/// Get時Maxに返す値を取得するFuncを取得
		/// </summary>
		/// <returns>Get時Maxコントロールに返す値を取得するFunc</returns>
		private Func<float> GetFadeTimeMax_Hour()
		{
			return () => FADETIME_HOUR_MAX;
		}

		/// <summary>
		/// 最小値返却関数を作成
		/// </summary>
		/// <returns>最小値返却関数</returns>
		private Func<float> GetFadeTimeMin()
		{
			return () => FADETIME_MIN;
		}

		/// <summary>
		/// 秒ステップ量返却関数を作成
		/// </summary>
		/// <returns>秒ステップ量返却関数</returns>
		private Func<float> GetFadeTimeStep_Sec()
		{
			return () => FADETIME_SEC_STEP;
		}

		/// <summary>
		/// ステップ量返却関数を作成
		/// </summary>
		/// <returns>ステップ量返却関数</returns>
		private Func<float> GetFadeTimeStep()
		{
			return () => FADETIME_STEP;
		}

		#region Dispose時の処理

		/// <summary>
		/// 使用されているリソースに、後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FadeTimeDialog));
			this.fadeTimePanel1 = new Designer.Widget.FadeTimePanel();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label_hour = new Designer.Widget.PrmInputLabel();
			this.dial_hour = new Designer.Widget.Dial();
			this.label_min = new Designer.Widget.PrmInputLabel();
			this.dial_min = new Designer.Widget.Dial();
			this.button_OK = new Designer.Widget.Buttons();
			this.button_Cancel = new Designer.Widget.Buttons();
			this.label_sec = new Designer.Widget.PrmInputLabel();
			this.dial_sec = new Designer.Widget.Dial();
			this.fadeTimePanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// fadeTimePanel1
			// 
			this.fadeTimePanel1.Controls.Add(this.label3);
			this.fadeTimePanel1.Controls.Add(this.label2);
			this.fadeTimePanel1.Controls.Add(this.label1);
			this.fadeTimePanel1.Controls.Add(this.label_hour);
			this.fadeTimePanel1.Controls.Add(this.dial_hour);
			this.fadeTimePanel1.Controls.Add(this.label_min);
			this.fadeTimePanel1.Controls.Add(this.dial_min);
			this.fadeTimePanel1.Controls.Add(this.button_OK);
			this.fadeTimePanel1.Controls.Add(this.button_Cancel);
			this.fadeTimePanel1.Controls.Add(this.label_sec);
			this.fadeTimePanel1.Controls.Add(this.dial_sec);
			this.fadeTimePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fadeTimePanel1.Location = new System.Drawing.Point(0, 0);
			this.fadeTimePanel1.Name = "fadeTimePanel1";
			this.fadeTimePanel1.Size = new System.Drawing.Size(200, 150);
			this.fadeTimePanel1.TabIndex = 7;
			this.fadeTimePanel1.Text = "fadeTimePanel1";
			this.fadeTimePanel1.Click += new System.EventHandler(this.fadeTimePanel1_Click);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(137, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 20);
			this.label3.TabIndex = 13;
			this.label3.Text = "sec";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(79, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 20);
			this.label2.TabIndex = 12;
			this.label2.Text = "min";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(22, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 20);
			this.label1.TabIndex = 11;
			this.label1.Text = "hour";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label_hour
			// 
			this.label_hour.BackColor = System.Drawing.Color.Black;
			this.label_hour.Font = new System.Drawing.Font("Ralleria EBM8 Expanded", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_hour.ForeColor = System.Drawing.Color.White;
			this.label_hour.Location = new System.Drawing.Point(20, 80);
			this.label_hour.Name = "label_hour";
			this.label_hour.Size = new System.Drawing.Size(45, 16);
			this.label_hour.TabIndex = 10;
			this.label_hour.Text = "0h";
			this.label_hour.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// dial_hour
			// 
			this.dial_hour.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
			this.dial_hour.Location = new System.Drawing.Point(26, 40);
			this.dial_hour.Name = "dial_hour";
			this.dial_hour.Size = new System.Drawing.Size(33, 33);
			this.dial_hour.TabIndex = 9;
			this.dial_hour.Text = "dial2";
			// 
			// label_min
			// 
			this.label_min.BackColor = System.Drawing.Color.Black;
			this.label_min.Font = new System.Drawing.Font("Ralleria EBM8 Expanded", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_min.ForeColor = System.Drawing.Color.White;
			this.label_min.Location = new System.Drawing.Point(77, 80);
			this.label_min.Name = "label_min";
			this.label_min.Size = new System.Drawing.Size(45, 16);
			this.label_min.TabIndex = 8;
			this.label_min.Text = "0m";
			this.label_min.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// dial_min
			// 
			this.dial_min.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
			this.dial_min.Location = new System.Drawing.Point(83, 40);
			this.dial_min.Name = "dial_min";
			this.dial_min.Size = new System.Drawing.Size(33, 33);
			this.dial_min.TabIndex = 7;
			this.dial_min.Text = "dial1";
			// 
			// button_OK
			// 
			this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_OK.Location = new System.Drawing.Point(50, 115);
			this.button_OK.Name = "button_OK";
			this.button_OK.OffImage = global::Designer.Properties.Resources.OK;
			this.button_OK.OffPressImage = global::Designer.Properties.Resources.OK_PRESS;
			this.button_OK.Size = new System.Drawing.Size(45, 20);
			this.button_OK.TabIndex = 1;
			this.button_OK.Text = "baseButton1";
			this.button_OK.UseVisualStyleBackColor = true;
			this.button_OK.Enter += new System.EventHandler(this.control_Enter);
			// 
			// button_Cancel
			// 
			this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_Cancel.Location = new System.Drawing.Point(105, 115);
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.OffImage = global::Designer.Properties.Resources.CANCEL;
			this.button_Cancel.OffPressImage = global::Designer.Properties.Resources.CANCEL_PRESS;
			this.button_Cancel.Size = new System.Drawing.Size(45, 20);
			this.button_Cancel.TabIndex = 2;
			this.button_Cancel.Text = "baseButton2";
			this.button_Cancel.UseVisualStyleBackColor = true;
			this.button_Cancel.Enter += new System.EventHandler(this.control_Enter);
			// 
			// label_sec
			// 
			this.label_sec.BackColor = System.Drawing.Color.Black;
			this.label_sec.Font = new System.Drawing.Font("Ralleria EBM8 Expanded", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_sec.ForeColor = System.Drawing.Color.White;
			this.label_sec.Location = new System.Drawing.Point(135, 80);
			this.label_sec.Name = "label_sec";
			this.label_sec.Size = new System.Drawing.Size(45, 16);
			this.label_sec.TabIndex = 5;
			this.label_sec.Text = "0.0s";
			this.label_sec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label_sec.Enter += new System.EventHandler(this.control_Enter);
			// 
			// dial_sec
			// 
			this.dial_sec.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
			this.dial_sec.Location = new System.Drawing.Point(140, 40);
			this.dial_sec.Name = "dial_sec";
			this.dial_sec.Size = new System.Drawing.Size(33, 33);
			this.dial_sec.TabIndex = 3;
			this.dial_sec.Text = "dial1";
			this.dial_sec.Enter += new System.EventHandler(this.control_Enter);
			// 
			// FadeTimeDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
			this.CancelButton = this.button_Cancel;
			this.ClientSize = new System.Drawing.Size(200, 150);
			this.Controls.Add(this.fadeTimePanel1);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FadeTimeDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Fade Time";
			this.Click += new System.EventHandler(this.FadeTimeDialog_Click);
			this.fadeTimePanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Controls created in InitializeComponent, grouped as hour, minute and second pairs of a
		/// dial and a PrmInputLabel, plus three plain unit captions.
		/// </summary>
		private Designer.Widget.Buttons button_OK;
		private Designer.Widget.Buttons button_Cancel;
		private Designer.Widget.Dial dial_sec;
		private Designer.Widget.PrmInputLabel label_sec;
		private IContainer components;
		private Designer.Widget.FadeTimePanel fadeTimePanel1;
		private Designer.Widget.PrmInputLabel label_hour;
		private Designer.Widget.Dial dial_hour;
		private Designer.Widget.PrmInputLabel label_min;
		private Designer.Widget.Dial dial_min;
		private Label label3;
		private Label label2;
		private Label label1;
	}
}
