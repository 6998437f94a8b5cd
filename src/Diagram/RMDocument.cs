/*
 * Canvas document for the RM device. It extends the fixed-config document so that RM WAP
 * microphone components can be placed on the canvas and their transformar type can be pasted or
 * inserted.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Connector;
using Designer.Common;
using System.Linq.Expressions;

namespace Designer.Diagram
{
    [Serializable]
    internal class RMDocument : DeviceFixedConfigDocument
    {
        /// <summary>
        /// 図形の追加を許可するType
        /// </summary>
        public override List<Type> SupportedObjectTypes
        {
            get
            {
                // Starts from the base list and appends the microphone type. The Contains check
                // keeps the type to a single entry even if the base list already holds it.
                List<Type> types = base.SupportedObjectTypes;

                if (!types.Contains(typeof(RMWAPMicrophoneComponent)))
                {
                    types.Add(typeof(RMWAPMicrophoneComponent));
                }
                return types;
            }
        }

        /// <summary>
        /// キャンバスにコピペ・挿入が可能なType
        /// </summary>
        protected override List<Type> SupportedTransformarTypes
        {
            get
            {
                // Same rule as above for the copy-and-paste types: the transformar type is added
                // only when it is absent.
                List<Type> types = base.SupportedTransformarTypes;

                if (!types.Contains(typeof(RMWAPMicrophoneComponentTransformar)))
                {
                    types.Add(typeof(RMWAPMicrophoneComponentTransformar));
                }
                return types;
            }
        }

        public RMDocument() : base()
        {
        }
    }
}
