/*
 * Writes and reads a fixed-configuration device sheet as XML with root element "Sheet", using one
 * new transformer instance per type in SupportedTransformarTypes. Save and SaveForCopy write the
 * same way. Load clears the document, reads the whole stream and then clears undo history.
 * LoadForPaste reads into this document or a given root object inside a transaction, applies an
 * offset and replacement info, and returns the created objects and a map of old to new unique IDs.
 * Each method returns false on a null stream or when an exception is caught.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Diagram;


namespace Designer.Diagram
{
	/// <summary>
	/// DeviceFixedConfigDocument の概要の説明です。
	/// </summary>
	[Serializable]
	class DeviceFixedConfigDocument : DeviceDocument
	{
		public override List<Type> SupportedObjectTypes
		{
			// Builds a new list of the five object types this sheet supports on every read.
			get { return new List<Type>{typeof(ComponentNode), typeof(ComponentGroup), typeof(TextNode) , typeof(Transmitter), typeof(Receiver)}; }
		}

		protected override List<Type> SupportedTransformarTypes
		{
			// Builds a new list on every read; each reader or writer then creates its own
			// transformer instances from these types.
			get { return new List<Type> { typeof(ComponentTransformar), typeof(PortTransformar), typeof(LinkTransformar), typeof(ComponentGroupTransformer), typeof(TextTransformar),typeof(TransmitterTransformar), typeof(ReceiverTransformar) }; }
		}

		public DeviceFixedConfigDocument()
		{
		}

		/// <summary>
		/// 図面情報をシリアライズし、ファイルへ出力する
		/// </summary>
		/// <param name="stream">ファイルストリーム</param>
		/// <returns>処理の成否　true:成功、false:失敗</returns>
		/// <remarks>Designerの機能なので基本的にシリアライズのみ記述する</remarks>
		public override bool Save(Stream stream)
		{
			if (stream == null)
			{
				return false;
			}

			bool ret = true;

			try
			{
				DesignerDocumentXmlWriter writer = new DesignerDocumentXmlWriter(this);
				writer.RootElementName = "Sheet";
				foreach (Type t in SupportedTransformarTypes)
				{
					writer.AddTransformer((IGoXmlTransformer)Activator.CreateInstance(t));
				}
				// Nodes are written ahead of the other objects.
				writer.NodesGeneratedFirst = true;
				writer.Objects = this;
				writer.Generate(stream);
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// 図面情報をファイルから読み込む
		/// </summary>
		/// <param name="stream">ファイルストリーム</param>
		/// <returns>処理の成否　true:成功、false:失敗</returns>
		/// <remarks>IMCからの呼出以外は基本的にデシリアライズのみ記述する</remarks>
		public override bool Load(Stream stream)
		{
			if (stream == null)
			{
				return false;
			}

			bool ret = true;

			try
			{
				// 現状の図面情報を全て削除
				Clear();

				// The document has already been cleared at this point, so if reading fails the old
				// content is not restored.
				DesignerDocumentXmlReader reader = new DesignerDocumentXmlReader(this);
				foreach (Type t in SupportedTransformarTypes)
				{
					reader.AddTransformer((IGoXmlTransformer)Activator.CreateInstance(t));
				}
				reader.RootObject = this;
				// With UseDOM off, the reader consumes the stream directly instead of building an
				// XML DOM first.
				reader.UseDOM = false;
				reader.Consume(stream);
				// Undo history from before the load is discarded.
				UndoManager.Clear();

				// The outcome comes from reader.Result, so Consume can finish without an exception
				// and still report failure.
				ret = reader.Result;
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// コピー要の情報をシリアライズし、ファイルへ出力する
		/// </summary>
		/// <param name="stream">ファイルストリーム</param>
		/// <returns>処理の成否　true:成功、false:失敗</returns>
		/// <remarks>Designerの機能なので基本的にシリアライズのみ記述する</remarks>
		public override bool SaveForCopy(Stream stream)
		{
			if (stream == null)
			{
				return false;
			}

			bool ret = true;

			try
			{
				DesignerDocumentXmlWriter writer = new DesignerDocumentXmlWriter(this);
				writer.RootElementName = "Sheet";
				foreach (Type t in SupportedTransformarTypes)
				{
					writer.AddTransformer((IGoXmlTransformer)Activator.CreateInstance(t));
				}
				writer.NodesGeneratedFirst = true;
				writer.Objects = this;
				writer.Generate(stream);
			}
			catch (Exception)
			{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// 図面情報をファイルから読み込む
		/// </summary>
		/// <param name="addObjs">[out] シート上への追加オブジェクト</param>
		/// <param name="addObjUniqIDs">[out] 新規と古いユニークIDの対応表</param>
		/// <param name="vals">[in] 置き換え要素</param>
		/// <param name="stream">[in] ファイルストリーム</param>
		/// <param name="offset">[in] 貼り付けを行う位置(幅/2)</param>
		/// <param name="rootObject">[in] ペースト先</param>
		/// <returns>処理の成否　true:成功、false:失敗</returns>
		public override bool LoadForPaste(out GoCollection addObjs, out Dictionary<string, string> addObjUniqIDs, List<Dictionary<string, object>> vals, Stream stream, PointF offset, object rootObject = null)
		{
			// The out parameters are set to empty values first, so callers get non-null results
			// even for a null stream or a failure.
			addObjs = new GoCollection();

			addObjUniqIDs = new Dictionary<string, string>();

			if (stream == null)
			{
				return false;
			}

			bool ret = true;
			bool inTransaction = false;

			try
			{
				StartTransaction();
				inTransaction = true;

				DesignerDocumentXmlReader reader = new DesignerDocumentXmlReader(this);
				reader.IsPaste = true;
				reader.OffsetPoint = offset;
				reader.ReplaceInfoList = vals;
				foreach (Type t in SupportedTransformarTypes)
				{
					reader.AddTransformer((IGoXmlTransformer)Activator.CreateInstance(t));
				}
				// A null root pastes into the document itself.
				reader.RootObject = ((rootObject == null) ? this : rootObject);
				reader.UseDOM = false;
				reader.Consume(stream);

				// The transaction is finished only when Consume succeeds; an exception aborts
				// it instead.
				FinishTransaction("LoadForPaste");
				inTransaction = false;

				ret = reader.Result;

				// The outputs are replaced only on success; on failure they keep the empty values
				// set at the start.
				if (ret)
				{
					addObjs = reader.ConsumeObjects;
					addObjUniqIDs = reader.ReplaceUniqIDs;
				}
			}
			catch (Exception)
			{
				// The flag makes sure only a transaction that is still open gets aborted, not one
				// that has already finished.
				if (inTransaction)
				{
					AbortTransaction();
				}
				ret = false;
			}

			return ret;
		}
	}
}
