/*
 * Manages the layout sheets of freely configured MRX and DME devices, held in ViewMap and keyed by
 * device unique ID. Views are created from device keys according to their series, saved or
 * exported into one folder per device, and looked up by dev_uniq_id. Component queries are
 * forwarded to the matching draw view. DME dynamic-port settings are kept on the device itself
 * through the connector's sc_cmd:dev command in the dev_dcp_reserved field while no view is open.
 * They are read back, applied and cleared when the device is appended. Save and export methods
 * catch exceptions and report them as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.ComponentModel;

using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Sequence;
using Designer.Connector;

namespace Designer.Diagram
{
    class DeviceFreeConfigViewManager : DeviceViewManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
		public DeviceFreeConfigViewManager( ViewManager viewManager )
            : base( viewManager )
        {
        }

		/// <summary>
		/// Init only empties ViewMap, and it returns false only when clearing throws.
		/// </summary>
		public override bool Init( string path )
        {
            bool _retBool = true;
            try
            {
                ViewMap.Clear();
            }
            catch( Exception _e )
            {
                _retBool = false;
            }

            return _retBool;
        }

        /// <summary>
        /// デバイスの要素配置情報をファイルに出力する。
        /// </summary>
        /// <param name="devUID"></param>
        /// <param name="isClearModify"></param>
        /// <returns></returns>
        public virtual bool SaveDevice( string devUID, bool isClearModify )
        {
            bool _retBool = true;
            try
            {

                DeviceDrawView _drawView = null;
                // An unknown ID, or a mapped view that is not a DeviceDrawView, gives false
                // without saving anything.
                if (this.ViewMap.ContainsKey(devUID))
                {
                    _drawView = this.ViewMap[devUID] as DeviceDrawView;
                }
                if (_drawView != null)
                {
                    _retBool = _drawView.Save(isClearModify);
                }
                else
                {
                    _retBool = false;
                }

            }
            catch( Exception _e )
            {
                _retBool = false;
            }

            return _retBool;
        }

        /// <summary>
        /// デバイスの要素配置情報をファイルに出力する。
        /// </summary>
        /// <param name="isClearModify"></param>
        /// <returns></returns>
		public override bool  Save( bool isClearModify )
        {
            bool _retBool = true;
            try
            {
                // Views are saved in ViewMap enumeration order, and the loop stops at the first
                // failure, so any later views remain unsaved. Null entries and views of other
                // types are skipped without affecting the result, and an empty map returns true.
                foreach( KeyValuePair<string, DesignerDrawView> _pair in ViewMap )
                {
                    if ( _pair.Value != null )
                    {
                        DeviceDrawView _drawView = _pair.Value as DeviceDrawView;
                        if ( _drawView != null )
                        {
                            if( !_drawView.Save( isClearModify ) )
                            {
                                _retBool = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch( Exception _e )
            {
                _retBool = false;
            }

            return _retBool;
        }

        /// <summary>
        /// デバイスの要素配置情報をファイルに出力する。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
		public override bool  Save( string path, bool isClearModify )
        {
            bool _retBool = true;
            try
            {
                foreach( KeyValuePair<string, DesignerDrawView> _pair in ViewMap )
                {
                    if ( _pair.Value != null )
                    {
                        DeviceDrawView _drawView = _pair.Value as DeviceDrawView;
                        if ( _drawView != null )
                        {
                            // Each device gets its own folder, created when absent. For example,
                            // with path C:/out and UniqueID abc, the file goes into
                            // C:/out/abc/Editor under the shared device config sheet file name.
                            string _dirpath = path + @"/" + _drawView.UniqueID + "/Editor";
                            if ( !System.IO.Directory.Exists( _dirpath ) )
                            {
                                System.IO.Directory.CreateDirectory( _dirpath );
                            }
                            string _outPath = _dirpath + @"/" + DNVAL.DEVICE_CONFIG_SHEET_FILENAME;
                            // The loop stops at the first view that fails, and files already
                            // written for earlier views stay in place.
                            if( !_drawView.Save( _outPath, isClearModify ) )
                            {
                                _retBool = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch( Exception _e )
            {
                _retBool = false;
            }

            return _retBool;
        }

        /// <summary>
        /// デバイスの要素配置情報をファイルに出力する。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual bool Export( string devUID, string path )
        {
            bool _retBool = true;
            try
            {
                DeviceDrawView _drawView = null;
                if (this.ViewMap.ContainsKey(devUID))
                {
                    _drawView = this.ViewMap[devUID] as DeviceDrawView;
                }
                if (_drawView != null)
                {
                    string _dirpath = path + @"/" + _drawView.UniqueID + "/Editor";
                    if ( !System.IO.Directory.Exists( _dirpath ) )
                    {
                        System.IO.Directory.CreateDirectory( _dirpath );
                    }
                    string _outPath = _dirpath + @"/" + DNVAL.DEVICE_CONFIG_SHEET_FILENAME;
                    // Unlike Save, which forwards the caller's isClearModify, export always passes
                    // false.
                    _retBool = _drawView.Save( _outPath, false );
                }
                else
                {
                    _retBool = false;
                }
            }
            catch( Exception _e )
            {
                _retBool = false;
            }

            return _retBool;
        }

        /// <summary>
        /// デバイスの要素配置情報をファイルに出力する。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual bool ExportForNonCreateDeviceSheet( string devUID, string path )
        {
            bool _retBool = true;
            try
            {
                // 通信にてAPを取得する
                string _data = "";
                {
                    //argが必要な場合は指定するが、不要な場合は空dictionary
                    //sheet_uniq_id only is ok
                    List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                    // The request list carries a single element that names the sheet. The
                    // connector call fills _vals with its reply, and the first reply element then
                    // replaces this request element.
                    Dictionary<string, object> _elm = new Dictionary<string, object>();
                    _elm.Add( "sheet_uniq_id", devUID );
                    _vals.Add( _elm );
                    // Success here depends only on whether a sheet_data entry comes back, not on
                    // the value this call returns.
                    ConnectorInterface.get( "sc_cmd:sheet_data", new Dictionary<string, object>(), ref _vals );

                    // With an empty reply, _elm is still the request element, which has no
                    // sheet_data, so _data stays empty and the export returns false.
                    if ( 0 < _vals.Count )
                    {
                        _elm = _vals.First();
                    }

                    if( _elm.ContainsKey( "sheet_data" ) )
                    {
                        _data = _elm["sheet_data"].ToString();
                    }
                }

                if( _data != string.Empty )
                {
                    // The folder is named after devUID itself, so this export works even when the
                    // device has no view in ViewMap.
                    string _dirpath = path + @"/" + devUID + "/Editor";
                    if ( !System.IO.Directory.Exists( _dirpath ) )
                    {
                        System.IO.Directory.CreateDirectory( _dirpath );
                    }
                    string _outPath = _dirpath + @"/" + DNVAL.DEVICE_CONFIG_SHEET_FILENAME;

                    // The data is made in memory and written over the file only once it is
                    // ready, so a failed export leaves an existing file as it was.
                    MemoryStream _fs = new MemoryStream();
                    if ( _fs != null )
                    {
                        _fs.SetLength( 0 );

                        // sheet_data is expected to be Base64. An invalid string makes
                        // FromBase64String throw FormatException, which the catch below turns into
                        // false.
                        byte[] _bytes = Convert.FromBase64String( _data );
                        MemoryStream _srcStream = new MemoryStream( _bytes, 0, _bytes.Length );

                        string _extT = System.IO.Path.GetExtension( _outPath );
                        // Only a .bin target is passed through EncodeStream. Any other extension
                        // gets the decoded bytes exactly as received.
                        if( _extT == ".bin" )
                        {
                            Stream _dstStream = new MemoryStream();
                            if ( !EncodeStream( _srcStream, ref _dstStream ) )
                            {
                                // This return happens before WriteAllBytes, so the target file is
                                // left untouched when encoding fails.
                                return false;
                            }
                            _fs.Write( ( _dstStream as MemoryStream ).ToArray(), 0, (int)( _dstStream.Length ) );
                        }
                        else
                        {
                            _fs.Write( _srcStream.ToArray(), 0, (int)( _srcStream.Length ) );
                        }
                        // WriteAllBytes creates the file or replaces an existing one with the
                        // complete buffer in a single call.
                        System.IO.File.WriteAllBytes( _outPath, _fs.ToArray() );

                        _fs.Close();
                        _srcStream.Close();


                    }
                }
                else
                {
                    _retBool = false;
                }
            }
            catch( Exception _e )
            {
                _retBool = false;
            }

            return _retBool;
        }

        /// <summary>
        /// Converts src to a string with StreamConverter, scrambles it into bytes, and replaces dst
        /// with a new stream over those bytes. If scrambling fails, dst keeps the stream it was
        /// passed and false is returned.
        /// </summary>
        protected bool EncodeStream( Stream src, ref Stream dst )
        {
            byte[] _writeData = null;
            if ( !Scramble.encode( ref _writeData, StreamConverter.StreamToString( src ) ) )
            {
                return false;
            }
            dst = StreamConverter.ByteToStream( _writeData );

            return true;
        }

        /// <summary>
        /// After the base class appends the device, any dynamic-port settings stored for
        /// dev_uniq_id are applied again and then removed from the device. A non-empty list then
        /// opens the component editor on the device's view.
        /// </summary>
        public override bool AppendDevice(Dictionary<string, object> key)
        {
            if ( !base.AppendDevice(key) )
            {
                return false;
            }

            List<Dictionary<string, object>> _lists = new List<Dictionary<string, object>>();
            if (key.ContainsKey("list"))
            {
                _lists = key["list"] as List<Dictionary<string, object>>;
            }

            if ( key.ContainsKey( "dev_uniq_id" ) )
            {
                string _devUID = key["dev_uniq_id"].ToString();
                Dictionary<string, object> _prms = new Dictionary<string, object>();
                List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                // GetDMEDCPSetting fills _prms with dev_uniq_id and _vals with the decoded
                // settings. When nothing is stored it still returns true, but leaves both empty.
                if ( GetDMEDCPSetting( _devUID, ref _prms, ref _vals ) )
                {
                    if ( 0 < _lists.Count )
                    {
                        // The caller's list object is added unchanged under list, next to
                        // dev_uniq_id, so SetDMEDCPComponents sees both.
                        _prms.Add( "list", _lists );
                    }

                    // component_editorから渡されてくる情報だけだと
                    // コンポーネントの並び順が変わる可能性があるため、
                    // componentをキーにセットする情報だけリストをリセットしている
                    SetDMEDCPComponents( _prms, _vals );

                    // 保存されているデバイス属性のDCP情報を削除する
                    DelDMEDCPSetting( _devUID );
                }
            }

            // The editor opens only for a non-empty list. In that case, a missing free-config view
            // makes the call return false even though the base append already succeeded.
            if ( 0 < _lists.Count )
            {
                DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
                if (_view == null)
                {
                    return false;
                }
                _view.OpenComponentEditor( _lists );
            }

            return true;
        }

        protected override DeviceDrawView CreateDeviceDrawView(Dictionary<string, object> key)
        {
            if (key == null)
            {
                return null;
            }

            // All five keys must be present. dev_label may hold an empty string, while the other
            // four may not.
            if ( !key.ContainsKey( "dev_uniq_id" ) ||
                 !key.ContainsKey( "dev_model" ) ||
                 !key.ContainsKey( "dev_series" ) ||
                 !key.ContainsKey( "dev_unit_id" ) ||
                 !key.ContainsKey( "dev_label" ) ) 
            {
                return null;
            }

            string _uniqueId = key["dev_uniq_id"].ToString();
            string _series = key["dev_series"].ToString();
            string _model = key["dev_model"].ToString();
            string _unitid = key["dev_unit_id"].ToString();
            string _label = key["dev_label"].ToString();
            if ( _uniqueId == string.Empty ||
                 _series == string.Empty ||
                 _model == string.Empty ||
                 _unitid == string.Empty )
            {
                return null;
            }
            DeviceFreeConfigDrawView _drawView = null;
            // Only the MRX and DME series have a view type here, and any other series returns null
            // before anything is initialized.
            if( _series == "MRX" )
            {
                _drawView = new MRXDrawView(_uniqueId, _model, this);
            }
            else if ( _series == "DME" )
            {
                _drawView = new DMEDrawView(_uniqueId, _model, this);
            }
            else
            {
                return null;
            }

            Dictionary<string, object> _args = new Dictionary<string, object>();
            _args.Add( "sheet_uniq_id", _uniqueId );
            // The sheet name is built by LabelMaker from the unit ID and the label.
            _args.Add( "name", LabelMaker.DeviceSheetLabel( key["dev_unit_id"].ToString(), key["dev_label"].ToString() ) );
            // sheet_layer is forwarded only when the caller supplies it, so Initialize receives
            // either two or three entries.
            if( key.ContainsKey( "sheet_layer" ) )
            {
                _args.Add( "sheet_layer", key["sheet_layer"] );
            }
            _drawView.Initialize( _args );

            return _drawView;
        }

        #region ユニット情報

        // ユニット（子ユニット）情報取得
        public bool GetComponentInfo(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            // This wrapper and the ones below resolve the view through FindView and forward the
            // call. They return false when no view is found or when the view has the wrong type.
            DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.GetComponentInfo(key, vals);
        }

        // ユニットLink情報取得
        public bool GetComponentLinks(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.GetComponentLinks(key, vals);
        }

        // トラッキングデバイスコントロールダイナミックポート情報取得
        public bool GetComponentControlDynamicPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            // Dynamic-port calls need a DMEDrawView, so for an MRX device they return false.
            DMEDrawView _view = FindView(key) as DMEDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.GetComponentControlDynamicPorts(key, vals);
        }

        // トラッキングデバイスコントロールダイナミックポート情報追加
        public bool AddComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            DMEDrawView _view = FindView(key) as DMEDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.AddComponentControlDynamicPorts(key, vals);
        }

        // トラッキングデバイスコントロールダイナミックポート情報削除
        public bool DelComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            DMEDrawView _view = FindView(key) as DMEDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.DelComponentControlDynamicPorts(key, vals);
        }

        // component block lock自由化対応
        // Enable情報取得
        public bool GetEnableLockComponentBlock(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.GetEnableLockComponentBlock(key, ref vals);
        }

        // Enable情報設定
        public bool SetEnableLockComponentBlock(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
            if (_view == null)
            {
                return false;
            }

            return _view.SetEnableLockComponentBlock(key, vals);
        }

        // ダイナミックポート情報設定
        // デバイス配置画面が開かれてない場合でも、dev_uniq_idで保存されている
        // DCPの情報の書き換えを行う
        public bool SetDMEDCPComponents(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            DMEDrawView _view = FindView(key) as DMEDrawView;
            if ( _view == null )
            {
                // With no DME view found, including when the found view is an MRX view, the
                // settings are stored on the device instead. dev_uniq_id is used first, then
                // sheet_uniq_id; with neither, the empty ID makes SetDMEDCPSetting return false.
                string _devUid = string.Empty;

                if( key.ContainsKey( "dev_uniq_id" ) )
                {
                    _devUid = key["dev_uniq_id"].ToString();
                }
                else if ( key.ContainsKey( "sheet_uniq_id" ) )
                {
                    _devUid = key["sheet_uniq_id"].ToString();
                }
                return SetDMEDCPSetting( _devUid, key, vals );
            }

            return _view.SetDCPComponents(key, vals);
        }

        protected bool GetDMEDCPSetting( string devUID, ref Dictionary<string, object> key, ref List<Dictionary<string, object>> vals )
        {
            if ( devUID == string.Empty )
            {
                return false;
            }

            // sc_cmd:devで該当dev_uniq_idのdev_dcp_reserved情報を取得する
            List<Dictionary<string, object>> _lists = new List<Dictionary<string, object>>();
            Dictionary<string, object> _elem = new Dictionary<string, object>();
            _elem.Add( "dev_uniq_id", devUID );
            _lists.Add( _elem );
            // Only the first element of _lists after the call is read, and the method fails if
            // that element has no dev_dcp_reserved entry.
            if( !ConnectorInterface.get( "sc_cmd:dev", new Dictionary<string, object>(), ref _lists ) )
            {
                return false;
            }

            if ( 0 >= _lists.Count )
            {
                return false;
            }
            _elem = _lists.First();
            if ( !_elem.ContainsKey( "dev_dcp_reserved" ) )
            {
                return false;
            }

            // 取得したdev_dcp_reserved情報をデコードする
            string _prmStr = _elem["dev_dcp_reserved"].ToString();
            if ( _prmStr != "" ) // データがセットされていない場合はスルー
            {
                // Decoding fills the caller's vals list, and a decode failure returns false before
                // key is touched.
                if( !Serializer.decode( ref vals, _prmStr ) )
                {
                    return false;
                }

                // dev_uniq_id is written into key only when stored settings were decoded. When the
                // stored value is empty, key comes back unchanged and vals stays as passed.
                if( key.ContainsKey( "dev_uniq_id" ) )
                {
                    key["dev_uniq_id"] = devUID;
                }
                else
                {
                    key.Add( "dev_uniq_id", devUID );
                }
            }

            return true;
        }

        protected bool SetDMEDCPSetting( string devUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
        {
            if ( devUID == string.Empty || key == null || vals == null )
            {
                return false;
            }

            // 取得したvalsをdev_dcp_reserved情報としてエンコードする
            string _valsStr = "";
            // vals is serialized into one string and uploaded below as the device's
            // dev_dcp_reserved value. A serializer failure returns false before any connector
            // call.
            if( !Serializer.encode( ref _valsStr, vals ))
            {
                return false;
            }

            // sc_cmd:devに該当dev_uniq_idのdev_dcp_reserved情報をアップロードする
            List<Dictionary<string, object>> _lists = new List<Dictionary<string, object>>();
            Dictionary<string, object> _elem = new Dictionary<string, object>();
            _elem.Add( "dev_uniq_id", devUID );
            _elem.Add( "dev_dcp_reserved", _valsStr );
            _lists.Add( _elem );
            // The connector result decides the return value, so false can mean either an encoding
            // failure or an upload failure.
            if ( !ConnectorInterface.set( "sc_cmd:dev", new Dictionary<string, object>(), _lists ) )
            {
                return false;
            }

            return true;
        }

        protected bool DelDMEDCPSetting( string devUID )
        {
            // An empty ID fails at once, without contacting the connector.
            if ( devUID == string.Empty )
            {
                return false;
            }

            // sc_cmd:devで該当dev_uniq_idのdev_dcp_reserved情報を空文字列にしてアップロードする

            List<Dictionary<string, object>> _lists = new List<Dictionary<string, object>>();
            Dictionary<string, object> _elem = new Dictionary<string, object>();
            _elem.Add( "dev_uniq_id", devUID );
            _elem.Add( "dev_dcp_reserved", "" );
            _lists.Add( _elem );
            if ( !ConnectorInterface.set( "sc_cmd:dev", new Dictionary<string, object>(), _lists ) )
            {
                return false;
            }

            return true;
        }

        #endregion

        #region シーケンス関連

        // コンポーネントエディターのコピーリクエスト
        public bool RequestComponentCopy( string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
        {
            DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
            if ( _view == null )
            {
                return false;
            }

            // key is changed in place. Dictionary.Add throws ArgumentException if the caller's key
            // already has a view entry, for example when the same key object is reused for a
            // second request.
            key.Add( "view", _view );

            // The request ID, the command name, the extended key, vals and this manager are all
            // handed to the shared sequencer, and its result is returned as is.
            return SequencerInstance.instance().Request( reqUID, "seqcmd_component_editor_copy_free", key, vals, this );
        }

        // コンポーネントエディターのペーストリクエスト
        public bool RequestComponentPasteParameters( string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals )
        {
            DeviceFreeConfigDrawView _view = FindView(key) as DeviceFreeConfigDrawView;
            if ( _view == null )
            {
                return false;
            }

            key.Add( "view", _view );

            return SequencerInstance.instance().Request( reqUID, "seqcmd_component_editor_paste_prms_free", key, vals, this );
        }

        #endregion

        protected override DesignerDrawView FindView( Dictionary<string, object> key )
        {
            DesignerDrawView _view = null;

            if(key == null)
            {
                return null;
            }

            // When dev_uniq_id is present, only ViewMap is searched, and an unknown ID gives null
            // with no fallback. Keys without dev_uniq_id are left to the base class lookup.
            if(key.ContainsKey("dev_uniq_id"))
            {
                string _devUID = key["dev_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(_devUID))
                {
                    return null;
                }
                _view = ViewMap[_devUID];
            }
            else
            {
                _view = base.FindView(key);
            }

            return _view;
        }
    }
}
