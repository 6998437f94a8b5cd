/*
 * Serializable document for a device sheet. It stores a device ID and model name, derives the
 * series name from the model through the device-description reader, creates Audio and Control
 * layers on initialization, and maps the current sheet layer to a port type.
 */
using System;
using Northwoods.Go;

namespace Designer.Diagram {
    //! デバイスシート用のドキュメント定義クラス
    [Serializable]
    class DeviceDocument : DesignerDocument {
        /*! デバイスのユニークID */
        public string DeviceUID {
            get { return m_deviceUID; }
            set {
                m_deviceUID = value;
            }
        }

        /*! デバイスのモデル名 */
        public string ModelName {
            get { return m_modelName; }
            set {
                m_modelName = value;
            }
        }

        /*! シリーズ名 */
        public string SeriesName {
            get {
                string seriesName = string.Empty;
                // Looked up again on every read; stays empty if the reader leaves the reference
                // unchanged.
                Common.DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesName, ModelName);
                return seriesName;
            }
        }

        /*! デバイスのユニークID */
        private string m_deviceUID = string.Empty;
        /*! デバイスのモデル名 */
        private string m_modelName = string.Empty;

        /*! コンストラクタ */
        public DeviceDocument() {
        }

        //! 初期化
        public override bool Initialize() {
            // Initializing is raised around the base setup and layer creation, and lowered
            // afterward whether or not base.Initialize succeeded.
            Initializing = true;
            bool init = base.Initialize();
            if (init) {
                // レイヤの初期化
                GoLayer layer = CreateLayer("Audio");
                // Audio becomes the default layer; Control is created after it but is not made the
                // default.
                DefaultLayer = layer;
                layer = CreateLayer("Control");
            }
            Initializing = false;
            return init;
        }

        /*! オブジェクト追加  */
        public override void Add(GoObject obj) {
            // リンクはそのまま追加する
            if (obj is IGoLink) {
                base.Add(obj);
                return;
            }
            // Non-link objects go onto the current SheetLayer rather than the default layer.
            Add(obj, SheetLayer);
        }


        //! データ入出力で使用しているポートタイプを取得する
        public override string GetCurrentPortType() {
            if (this.SheetLayer ==  "Audio") {
                return DNVAL.PORT_TYPE_AUDIO;
            } else if(this.SheetLayer == "Control") {
                return DNVAL.PORT_TYPE_CONTROL;
            }

            // Any other sheet layer yields an empty port type.
            return "";
        }
    }
}
