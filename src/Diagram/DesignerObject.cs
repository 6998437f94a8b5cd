/*
 * Declares the contracts that diagram elements implement. A base object contract covers identity,
 * database info, size limits and style setters. Node and port contracts extend it, and two small
 * standalone contracts cover monitored parameter names and port-group nodes. Values pass as lists
 * of string-keyed dictionaries with a bool result throughout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Database;
using Designer.Sequence;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Layout;
using Northwoods.Go.Xml;

namespace Designer.Diagram {
    internal interface IDesignerObject {
        string UniqueID { get; }
        DBObject DatabaseInfo { get; }
        int MaxWidth { get; }
        int MaxHeight { get; }
        string DirectoryPath { get; }
        string GetObjectName();

        bool CanDuplicate();
        bool CanPasteParameters();
        /// <summary>
        /// Every Set method here takes its values as a list of string-keyed dictionaries plus a
        /// notify flag and returns a bool. SetSize and SetLocation also receive the GoView they act
        /// in.
        /// </summary>
        bool SetFont(List<Dictionary<string, object>> vals, bool notify);
        bool SetFontColor(List<Dictionary<string, object>> vals, bool notify);
        bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view);
        bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view);
        bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify);
        bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify);
        bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify);
        bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify);

        /// <summary>
        /// Both getters fill caller-supplied collections through ref parameters, so an
        /// implementation may add to the caller's instance or replace it outright.
        /// </summary>
        bool GetNotifyKey(ref Dictionary<string, object> key);
        bool GetProperties(ref List<Dictionary<string, object>> vals);

        bool SetStyleForDatabase();

        bool IsSelfContained { get; }
        bool IsTopObject { get; }
        string ObjectDispMode { get; }
    }
    internal interface IMonitorParameter {
        List<string> MonitorParameters { get; set; }
    }

    internal interface IDesignerNode : IDesignerObject {
        /// <summary>
        /// Ports are counted per side, and each Get*Port method takes an index on the same side as
        /// the matching *PortsCount.
        /// </summary>
        int LeftPortsCount { get; }
        int TopPortsCount { get; }
        int RightPortsCount { get; }
        int BottomPortsCount { get; }

        DesignerPort GetLeftPort(int index);
        DesignerPort GetTopPort(int index);
        DesignerPort GetRightPort(int index);
        DesignerPort GetBottomPort(int index);

        bool SetLabel(List<Dictionary<string, object>> vals, bool notify);
        bool SetFromEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify);
        bool SetToEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify);
        /// <summary>
        /// Unlike the other setters, SetPortLabels takes an extra int notifyPortNo alongside the
        /// notify flag.
        /// </summary>
        bool SetPortLabels(List<Dictionary<string, object>> vals, bool notify, int notifyPortNo);

        bool CanBundleWires();
        bool CanUnbundleWires();

        bool CanDuplicatePortLabelToRight(GoView view);
        bool CanDuplicatePortLabelToLeft(GoView view);

        GoCollection GetTypeMatchObjects(GoNode node, Type type);
    }
    internal interface IDesignerPort : IDesignerObject {
        /// <summary>
        /// Direction has a setter as well as a getter, so a port's direction can be changed after
        /// it is created.
        /// </summary>
        DesignerPortDirection Direction { get; set; }
    }
    /// <summary>
    /// This contract does not extend IDesignerNode. GetInternalNodes returns concrete DesignerNode
    /// instances, and GetSignalPorts fills a ref list in the same dictionary format that the
    /// setters use.
    /// </summary>
    internal interface IPortGroupNode {
        List<DesignerNode> GetInternalNodes();
        bool GetSignalPorts(ref List<Dictionary<string, object>> vals);
    }
}
