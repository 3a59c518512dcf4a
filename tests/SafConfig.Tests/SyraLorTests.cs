/*
 * Runs the UDP search-and-set tool against a Device object on loopback, and also checks address
 * parsing, MAC formatting, the undo/redo stack and deep copying. StartDevice binds the device to a
 * port the system picks, and ToolFor points an UdpCollectionOperation at that port. Search and Set
 * make the same calls in the same order: build a JSON frame, Init the socket, Send, then StartRec.
 * Each network test reuses one tool for several rounds and calls DisposeUdp before the using block
 * disposes the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using LocalTool.BaseINotify;
using LocalTool.Tools;
using SyraLor.EntryDataBase;
using SyraLor.UndoRedo;
using UDPSearch;
using UDPSearch.DataBase;
using UdpDevice;
using Xunit;

namespace SafConfig.Tests
{
    public class SyraLorTests
    {
        private static Device StartDevice(bool encrypted = false)
        {
            var device = new Device
            {
                MN = "DEMO", UN = "Dev1", IP = "192.168.1.10", NM = "255.255.255.0", GW = "192.168.1.1",
                MAC = "02-00-00-00-00-01", Encrypted = encrypted,
            };
            // Port 0 lets the system choose a free port; the tests read the chosen port back from
            // device.Port.
            device.Start(IPAddress.Loopback, 0);
            return device;
        }

        /// <summary>
        /// The tool as SearchDeviceWindow sets it up, pointed at the stand-in on loopback; it listens
        /// on a port the system picks.
        /// </summary>
        private static UdpCollectionOperation ToolFor(Device device)
        {
            return new UdpCollectionOperation("DEMO")
            {
                m_RemotIP = "127.0.0.1", m_RemotePort = device.Port, m_ListenIP = "127.0.0.1", m_ListenPort = 0,
            };
        }

        /// <summary>The steps of SearchDeviceWindow's backgroundWorker_DoWork.</summary>
        private static List<CJsonData> Search(UdpCollectionOperation tool)
        {
            string frame = "", state = "";
            tool.SetJsonString(ref frame, E_CMD.CMD_SEARCH.GetRemark());
            // Init is called before every Send, including later rounds on the same tool.
            tool.Init(ref state);
            Assert.True(tool.m_udpClientConnected, state);
            // Send returns 1 here. Without a connected client it returns 0, as the port-conflict
            // test shows.
            Assert.Equal(1, tool.Send(frame));
            tool.StartRec(2000);
            return tool.SearchedDeviceJsonlist.ToList();
        }

        /// <summary>The steps of SearchDeviceWindow's SaveBtn_Click; returns StartRec's result.</summary>
        private static int Set(UdpCollectionOperation tool, CJsonData row, ref string result)
        {
            string state = "";
            tool.SetJsonString(ref result, E_CMD.CMD_SET.GetRemark(), row);
            tool.Init(ref state);
            Assert.Equal(1, tool.Send(result));
            // Given the row's MAC, StartRec returns 1 when that device acknowledges. Otherwise it
            // returns 0 and leaves a reason in result.
            return tool.StartRec(2000, row.MAC, ref result);
        }

        [Fact]
        public void UdpSearch_FindsTheDeviceThenSetsItsAddress()
        {
            using (Device device = StartDevice())
            {
                UdpCollectionOperation tool = ToolFor(device);
                CJsonData row = Assert.Single(Search(tool));
                // The first row found gets Index "1", and a single reply is marked isNotRepeat.
                Assert.Equal(("1", "Dev1", "192.168.1.10", "255.255.255.0", "192.168.1.1", "02-00-00-00-00-01", true),
                    (row.Index, row.UN, row.IP, row.NM, row.GW, row.MAC, row.isNotRepeat));

                row.IP = "192.168.1.20";
                row.GW = "192.168.1.254";
                string result = "";
                Assert.Equal(1, Set(tool, row, ref result));
                // NM stays the same because the row kept the value the search returned.
                Assert.Equal(("192.168.1.20", "255.255.255.0", "192.168.1.254"), (device.IP, device.NM, device.GW));
                Assert.Equal("192.168.1.20", Assert.Single(Search(tool)).IP);
                tool.DisposeUdp();
            }
        }

        [Fact]
        public void UdpSearch_EncryptedFramesReachAnEncryptedDevice()
        {
            using (Device device = StartDevice(encrypted: true))
            {
                UdpCollectionOperation tool = ToolFor(device);
                // In the default encryption mode the encrypted device answers nothing, so the
                // search finds no rows.
                Assert.Empty(Search(tool));
                tool.m_encryptionMode = E_EncryptionMode.FACTORY_TOOL_DEFAULT;
                Assert.Equal("02-00-00-00-00-01", Assert.Single(Search(tool)).MAC);
                tool.DisposeUdp();
            }
        }

        [Fact]
        public void UdpSearch_SetFailsWithAReason_WhenNoDeviceAcksOrThePortIsTaken()
        {
            using (Device device = StartDevice())
            {
                UdpCollectionOperation tool = ToolFor(device);
                var stranger = new CJsonData { UN = "X", IP = "192.168.1.99", NM = "255.255.255.0", GW = "192.168.1.1", MAC = "02-00-00-00-00-99" };
                string result = "";
                // No device has this MAC, so Set returns 0 with a non-empty reason and the real
                // device keeps its address.
                Assert.Equal(0, Set(tool, stranger, ref result));
                Assert.NotEqual("", result);
                Assert.Equal("192.168.1.10", device.IP);

                // Listening on the device's own port makes Init fail. The tool reports this
                // through m_udpClientConnected and state.
                var sameListenPort = new UdpCollectionOperation("DEMO") { m_ListenIP = "127.0.0.1", m_ListenPort = device.Port };
                string state = "";
                sameListenPort.Init(ref state);
                Assert.False(sameListenPort.m_udpClientConnected);
                Assert.NotEqual("", state);
                Assert.Equal(0, sameListenPort.Send("{}"));
                tool.DisposeUdp();
            }
        }

        [Fact]
        public void JsonTool_ChecksTheAddressesTypedIntoTheTable()
        {
            // Each part is trimmed and stripped of leading zeros, and text that is not an address
            // comes back unchanged.
            Assert.Equal("192.168.1.10", JsonTool.PostalAddressCheck(" 192.168.001.010 "));
            Assert.Equal("abc", JsonTool.PostalAddressCheck("abc"));
            Assert.Equal(IPAddress.Parse("10.0.0.255"), JsonTool.Ipv4Ok("10.0.0.255"));
            // The rejected inputs cover: a part over 255, three parts, five parts, an empty part,
            // a sign, a letter, the empty string and null.
            foreach (string bad in new[] { "10.0.0.256", "10.0.0", "10.0.0.1.2", "10..0.1", "10.0.0.-1", "1a.0.0.1", "", null })
                Assert.Null(JsonTool.Ipv4Ok(bad));
        }

        [Fact]
        public void MacAddressViewModel_SetAddress_IgnoresAnAddressOfFewerThanSixParts()
        {
            var mac = new MacAddressViewModel();
            // A colon-separated address does not split into six parts, so it is ignored and the
            // default text remains.
            mac.SetAddress("02:00:00:00:00:01");
            Assert.Equal("0-0-0-0-0-0", mac.AddressText);
            // Each part is padded to two digits and upper-cased.
            mac.SetAddress("2-0-0-0-0-a1");
            Assert.Equal("02-00-00-00-00-A1", mac.AddressText);
        }

        private class Model : BaseModel
        {
            public int A { get; set; }
            public int B { get; set; }
        }

        /// <summary>A value change as a config row's action creator makes it.</summary>
        private class ValueChange : UndoableAction
        {
            private readonly Model model;
            private readonly string name;
            private readonly object oldValue, newValue;

            public ValueChange(Model model, string name, object oldValue, object newValue)
            {
                this.model = model;
                this.name = name;
                this.oldValue = oldValue;
                this.newValue = newValue;
            }

            /// <summary>
            /// SetModelValue converts the value to the property's type. The string "3" sets the int
            /// A to 3, and "x" throws a FormatException.
            /// </summary>
            public void Redo() => ModelValueOperator.SetModelValue(name, newValue, model);
            public void Undo() => ModelValueOperator.SetModelValue(name, oldValue, model);
        }

        [Fact]
        public void ParameterChangeEngine_UndoesAndRedoesRecordedEdits()
        {
            var model = new Model { A = 1, B = 1 };
            // The stack is a static field, so every user of CParameterChangeEngine shares it.
            CUndoRedoStack stack = CParameterChangeEngine.m_cUndoRedoStack;

            // AddNewRecord applies the block at once, running its actions in order, so A ends at
            // 3.
            stack.AddNewRecord(new CActionBlock(new ValueChange(model, "A", 1, 2), new ValueChange(model, "A", 2, "3"), new ValueChange(model, "B", 1, 4)));
            Assert.Equal((3, 4), (model.A, model.B));
            stack.AddNewRecord(new CActionBlock(new ValueChange(model, "B", 4, 5)));
            Assert.Equal((3, 5), (model.A, model.B));

            stack.Undo();
            Assert.Equal((3, 4), (model.A, model.B));
            stack.Undo();
            Assert.Equal((1, 1), (model.A, model.B));
            // With no records left, Undo changes nothing.
            stack.Undo();
            Assert.Equal((1, 1), (model.A, model.B));

            stack.Redo();
            Assert.Equal((3, 4), (model.A, model.B));
            // Adding a record after an Undo drops the B=5 record, so the Redo that follows changes
            // nothing.
            stack.AddNewRecord(new CActionBlock(new ValueChange(model, "A", 3, 6)));
            stack.Redo();
            Assert.Equal((6, 4), (model.A, model.B));

            // The failing record is not kept, so the next Undo reverts the A=6 record and gives
            // (3, 4).
            Assert.Throws<FormatException>(() => stack.AddNewRecord(new ValueChange(model, "B", 4, "x")));
            stack.Undo();
            Assert.Equal((3, 4), (model.A, model.B));
        }

        [Serializable]
        private class Param : BaseModel
        {
            public object Value { get; set; }
            public object[] values;
        }

        [Fact]
        public void CopyTool_DeepCopy_GivesAParameterThatSharesNothingWithTheOriginal()
        {
            var original = new Param { Value = "1", values = new object[] { 2, new[] { "a" } } };
            // A subscriber is attached so the test can show that event handlers do not carry over
            // to the copy.
            original.PropertyChanged += (s, e) => { };
            Param copy = CopyTool.DeepCopy(original);
            copy.Value = "9";
            ((string[])copy.values[1])[0] = "b";
            Assert.Equal(("1", 2, "a"), (original.Value, original.values[0], ((string[])original.values[1])[0]));
            Assert.Equal(2, copy.values[0]);
            // Reads BaseModel's private PropertyChanged field by reflection. The copy has no
            // handlers.
            Assert.Null(typeof(BaseModel).GetField("PropertyChanged", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(copy));
        }
    }
}
