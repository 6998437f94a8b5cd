/*
 * Checks the hosted sheets' definition data read through the DesignerDatabase, DevDescReader,
 * PVCDragStringConverter and SvgReader singletons. It covers sheet lookups, each series' config
 * kind and config sheet file, a device's ports and components, drag text from the host, SVG
 * rendering, per-speaker style files and decimal parsing under a comma culture. Most tests read
 * the shipped data in place. The speaker and zone tests instead write edited copies to temp paths
 * and delete them in finally, and the zone test also restores the thread's culture.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Designer.Common;
using Designer.Database;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The hosted sheets' definition data as the program reads it from DesignerData beside the
    /// assembly: sheets, device descriptions with their ports and components, and SVG images.
    /// </summary>
    public class PartBDataTests
    {
        // One shipped model of each series the sheet managers switch on.
        public static IEnumerable<object[]> Models()
        {
            // Each row gives a model, the series its description names, and whether its config is
            // Fixed (true) or Free (false).
            yield return new object[] { "PC-D-M1", "PC-D", true };
            yield return new object[] { "XMV8140", "XMV", true };
            yield return new object[] { "MTX5-D", "MTX", true };
            yield return new object[] { "RM-M1", "RM", true };
            yield return new object[] { "GEN-M1", "Generic", true };
            yield return new object[] { "DME-M1", "DME", false };
            yield return new object[] { "MRX-M1", "MRX", false };
        }

        [Fact]
        public void DatabaseGivesTheProjectAndTuningSheetsWithTheirObjects()
        {
            DesignerDatabase db = DesignerDatabaseInstance.instance();

            DBSheet project = db.GetSupportedSheet("Project");
            DBSheet tuning = db.GetSupportedSheet("Tuning");

            Assert.Equal("ProjectSheet", project.Type);
            Assert.Equal("TuningSheet", tuning.Type);
            Assert.IsType<DBDevice>(project.GetSupportedObjectDatabase("Device:MTX"));
            Assert.IsType<DBDanteDevice>(project.GetSupportedObjectDatabase("DanteDevice"));
            Assert.IsType<DBZone>(tuning.GetSupportedObjectDatabase("Zone"));
            // A series with no sheet gives null rather than throwing.
            Assert.Null(db.GetSupportedSheet("NoSuchSeries"));
        }

        [Theory]
        [MemberData(nameof(Models))]
        public void EachSeriesHasASheetAndAFixedOneAConfigSheetFile(string model, string series, bool fixedConfig)
        {
            string seriesOfModel = string.Empty;
            string config = string.Empty;
            // Both reads fill their ref string from the model's description and return true when
            // the model is described.
            Assert.True(DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesOfModel, model));
            Assert.True(DevDescReaderInstance.instance().GetDevDescForConfig(ref config, model));
            Assert.Equal(series, seriesOfModel);
            Assert.Equal(fixedConfig ? "Fixed" : "Free", config);

            DBSheet sheet = DesignerDatabaseInstance.instance().GetSupportedSheet(series);
            Assert.NotNull(sheet);
            string configSheet = sheet.GetConfigSheet(model);
            // A Fixed model has to name an existing config sheet file, while a Free one gets an
            // empty string: "MTX5-D" gives a path, "DME-M1" gives "".
            if (fixedConfig)
            {
                Assert.True(System.IO.File.Exists(configSheet), configSheet);
            }
            else
            {
                Assert.Equal(string.Empty, configSheet);
            }
        }

        [Fact]
        public void DeviceDescriptionLeadsToTheDevicesPortsAndComponents()
        {
            string series = string.Empty;
            Assert.True(DevDescReaderInstance.instance().GetDevDescForSeries(ref series, "MTX5-D"));
            // The database object is keyed "Device:" plus the series the description returned,
            // here "Device:MTX".
            DBDevice device = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + series) as DBDevice;

            DeviceTypeInfo type = device.GetDeviceTypeInfo("MTX5-D");
            Assert.Contains("Dante", type.SupportedInterface);
            // The device's own inputs and outputs are on its Analog interface.
            Assert.Contains("Analog8", type.SupportedInterface);
            // Each interface database is asked for Analog8 and the one non-null answer is kept;
            // Single fails if none or more than one describes it.
            DeviceTypeInfo analog = device.InterfaceDatabases.Select(i => i.GetDeviceTypeInfo("Analog8")).Single(t => t != null);
            Assert.Equal(8, analog.LeftPorts.Count);
            Assert.Equal(8, analog.RightPorts.Count);
            DBComponent input = device.GetComponent("MTX5-D", "MTX:Component:Input");
            Assert.Equal(8, input.RightPorts.Count);
            // At least one memory of the input component has to list "copy" among its uses.
            Assert.Contains(input.Memories, m => m.Uses.Contains("copy"));

            DBDevice dme = DesignerDatabaseInstance.instance().GetSupportedObject("Device:DME") as DBDevice;
            DBProcessorComponent mixer = dme.GetProcessorComponent("DME-M1", "DME:Component:Mixer");
            ComponentTypeInfo mixerType = mixer.GetFirstComponentTypeInfo();
            Assert.Equal(4, mixerType.GetLeftPorts("audio").Count);
            Assert.Equal(2, mixerType.GetRightPorts("audio").Count);
        }

        [Fact]
        public void DeviceDescriptionAnswersFalseForWhatItDoesNotDescribe()
        {
            string text = "unchanged";
            // a, b and c start at 0, so the later check shows that the DME read filled a with a
            // positive value.
            int a = 0, b = 0, c = 0;
            Assert.False(DevDescReaderInstance.instance().GetDevDescForSeries(ref text, "NO-SUCH-MODEL"));
            // A failed lookup leaves the ref argument as it was.
            Assert.Equal("unchanged", text);
            // Only the free-config devices hold parameter sets.
            Assert.False(DevDescReaderInstance.instance().GetDevDescForParameterSets(ref a, ref b, ref c, "MTX5-D"));
            Assert.True(DevDescReaderInstance.instance().GetDevDescForParameterSets(ref a, ref b, ref c, "DME-M1"));
            Assert.True(a > 0 && b <= c);
        }

        [Fact]
        public void DragTextFromTheHostGivesPatternFlagAndItems()
        {
            int pattern = -1;
            var infos = new List<Dictionary<string, object>>();
            bool enable = true;

            // process="network_devices" maps to the add-network-devices pattern, enable="false"
            // clears the flag, and each item element becomes one map of its attributes.
            Assert.True(PVCDragStringConverter.fromDragString(ref pattern, ref infos, ref enable,
                "<pvd_drag process=\"network_devices\" enable=\"false\"><item dev_model=\"MTX5-D\" dev_unit_id=\"3\"/></pvd_drag>"));
            Assert.Equal((int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_NETWORK_DEVICES, pattern);
            Assert.False(enable);
            Assert.Equal("MTX5-D", Assert.Single(infos)["dev_model"]);
            // An unknown process name makes the conversion return false.
            Assert.False(PVCDragStringConverter.fromDragString(ref pattern, ref infos, ref enable, "<pvd_drag process=\"unknown\"/>"));
        }

        [Fact]
        public void SvgImageRendersAtTheAskedSizeWithItsShapesPainted()
        {
            // The fallback is 1 by 1, so a result of any other size can only come from rendering
            // the SVG.
            Bitmap fallback = new Bitmap(1, 1);

            Bitmap image = (Bitmap)SvgReaderInstance.instance().FromSVG("probe_monitor1", fallback, 40, 30);

            Assert.NotSame(fallback, image);
            Assert.Equal(new Size(40, 30), image.Size);
            // The image is a filled circle: painted in the middle, transparent in the corner.
            Assert.Equal(255, image.GetPixel(20, 15).A);
            Assert.Equal(0, image.GetPixel(0, 0).A);
            // For an unknown image name, the very fallback object passed in is returned.
            Assert.Same(fallback, SvgReaderInstance.instance().FromSVG("no_such_image", fallback, 40, 30));
        }

        [Fact]
        public void EachExternalSpeakerKeepsItsOwnSavedStyle()
        {
            // Two speaker definitions (the shipped one and a copy with its own key), styles saved in a folder of the test.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Speakers-" + System.Guid.NewGuid().ToString("N"));
            string shipped = DesignerDirectory.DesignerDiscDirPath + "/Object/";
            System.IO.Directory.CreateDirectory(dir + "/ExternalSpeaker");
            System.IO.Directory.CreateDirectory(dir + "/ExternalSpeakerInterface");
            System.IO.File.Copy(shipped + "ExternalSpeakerInterface/ExternalSpeakerInterface.xml", dir + "/ExternalSpeakerInterface/ExternalSpeakerInterface.xml");
            string text = System.IO.File.ReadAllText(shipped + "ExternalSpeaker/ExternalSpeaker.xml");
            System.IO.File.WriteAllText(dir + "/ExternalSpeaker/A.xml", text);
            // B differs from A only in its DatabaseKey, ExternalSpeakerB, so the two styles have
            // to be stored apart by key.
            System.IO.File.WriteAllText(dir + "/ExternalSpeaker/B.xml", text.Replace("<DatabaseKey>ExternalSpeaker<", "<DatabaseKey>ExternalSpeakerB<"));
            try
            {
                // The style path lies inside dir, so finally removes the saved styles along with
                // everything else.
                DesignerDatabase db = new DesignerDatabase(dir, DesignerDirectory.AppDiscDirPath, dir + "/Style");
                DBExternalSpeaker a = new DBExternalSpeaker(dir + "/ExternalSpeaker/A.xml", db);
                DBExternalSpeaker b = new DBExternalSpeaker(dir + "/ExternalSpeaker/B.xml", db);
                Assert.True(a.Build() && b.Build());
                a.BackColor = Color.Red;
                b.BackColor = Color.Blue;
                Assert.True(a.SaveStyle() && b.SaveStyle());

                // A fresh object for A loads red, which shows that B's blue save did not overwrite
                // A's style.
                DBExternalSpeaker again = new DBExternalSpeaker(dir + "/ExternalSpeaker/A.xml", db);
                Assert.True(again.Build() && again.LoadStyle());
                Assert.Equal(Color.Red.ToArgb(), again.BackColor.ToArgb());
            }
            finally
            {
                System.IO.Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DefinitionDecimalsReadTheSameWhereTheDecimalMarkIsAComma()
        {
            // The shipped zone definition with a decimal font size and width, read on a German system.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Zone-" + System.Guid.NewGuid().ToString("N") + ".xml");
            // 9 becomes 8.5 and 180 becomes 180.5, so both values have a fractional part that a
            // comma culture could misread.
            System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(DesignerDirectory.DesignerDiscDirPath + "/Object/Zone/Zone.xml")
                .Replace("<FontSize>9</FontSize>", "<FontSize>8.5</FontSize>").Replace("<Width>180</Width>", "<Width>180.5</Width>"));
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal mark, so reading "8.5" with the thread's
                // culture would not give 8.5.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                DBZone zone = new DBZone(path, DesignerDatabaseInstance.instance());

                Assert.True(zone.Build());
                Assert.Equal(8.5f, zone.FontSize);
                Assert.Equal(180.5f, zone.Width);
            }
            finally
            {
                // The culture belongs to the thread and is restored first, then the temp file is
                // removed.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                System.IO.File.Delete(path);
            }
        }
    }
}
