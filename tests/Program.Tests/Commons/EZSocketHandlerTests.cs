/*
 * Runs the Mitsubishi IDNCHandler against a temporary folder named by EZSOCKET_SIM_ROOT, resolving
 * it by key from an Autofac container. A controller path such as M01:\PRG\USER\ maps to
 * root/PRG/USER. Each test checks one handler call: listing, reading, single and batch upload,
 * deletion, and status acquisition driven by static fields of DispEZNcCommunication. xUnit builds
 * a new instance per test, so each test starts with a fresh folder holding SUB and the program
 * O1000.
 */
using Autofac;
using BriveVel.Commons;
using Commons;
using Commons.EZSocket;
using EZNCAUTLib;
using Xunit;

namespace Program.Tests.Commons
{
    /// <summary>The Mitsubishi handler, resolved as the web app registers it, on the EZSocket stand-in's folder.</summary>
    public class EZSocketHandlerTests
    {
        private const string Ip = "127.0.0.1", Port = "683", User = @"M01:\PRG\USER\";
        private readonly string user;
        private readonly IDNCHandler handler;

        public EZSocketHandlerTests()
        {
            string root = Directory.CreateTempSubdirectory("ezsocket").FullName;
            // The variable is process-wide and is set before the handler is resolved.
            Environment.SetEnvironmentVariable("EZSOCKET_SIM_ROOT", root);
            user = Path.Combine(root, "PRG", "USER");
            Directory.CreateDirectory(Path.Combine(user, "SUB"));
            File.WriteAllText(Path.Combine(user, "O1000"), "O1000\nG00 X0\nM30\n");
            var builder = new ContainerBuilder();
            builder.RegisterType<EZSocketHandler>().Keyed<IDNCHandler>("EZSocketHandler");
            handler = builder.Build().ResolveKeyed<IDNCHandler>("EZSocketHandler");
        }

        [Fact]
        public async Task Lists_folders_first_then_files_and_file_names()
        {
            var nodes = await handler.GetFileListAsync(Ip, Port, new FileNodeData(User, User), "M800M");
            // Folders come before files, and a folder's path ends with a backslash.
            Assert.Equal(new[] { (User + @"SUB\", "SUB", true), (User + "O1000", "O1000", false) }, nodes.Select(n => (n.FilePath, n.FileName, n.IsDirectory)));
            // "O1000\nG00 X0\nM30\n" is 5+1+6+1+3+1 = 17 bytes, which formats as "17Bytes".
            Assert.Equal("17Bytes", nodes[1].FileSize);
            Assert.Equal(new[] { "O1000" }, await handler.GetFileNameListAsync(Ip, Port, User));
            // A folder absent from the disk makes the name listing throw a plain Exception.
            await Assert.ThrowsAsync<Exception>(() => handler.GetFileNameListAsync(Ip, Port, @"M01:\NONE\"));
        }

        [Fact]
        public async Task Reads_a_program()
        {
            Assert.Equal("O1000\nG00 X0\nM30\n", await handler.ReadFileAsync(Ip, Port, User + "O1000"));
        }

        [Fact]
        public async Task Uploads_one_file_and_overwrites_only_when_asked()
        {
            Assert.Equal((true, ""), await handler.UpLoadFileNewAsync(Ip, Port, "O2000\nM30\n", User, "O2000", false));
            // O1000 already exists and overwrite is false, so the call fails with a message that
            // starts with the upload-failure prefix.
            var refused = await handler.UpLoadFileNewAsync(Ip, Port, "new", User, "O1000", false);
            Assert.False(refused.state);
            Assert.StartsWith("上传文件失败：", refused.msg);
            // With overwrite set and O1000 as the last argument, the folder afterwards holds O3000
            // with the new text and no O1000.
            Assert.Equal((true, ""), await handler.UpLoadFileNewAsync(Ip, Port, "new", User, "O3000", true, "O1000"));
            Assert.Equal(new[] { "O2000", "O3000" }, Directory.GetFiles(user).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("new", File.ReadAllText(Path.Combine(user, "O3000")));
        }

        [Fact]
        public async Task Uploads_many_files_each_with_its_own_result()
        {
            // Each key is the program name written on the machine. The first tuple item is the
            // name reported back, and "(原 key)" is appended when it differs from the key.
            var files = new Dictionary<string, (string extension, string content)> { ["O1000"] = ("O1000", "a"), ["O4000"] = ("P4.nc", "b") };
            var results = await handler.UpLoadFileMoreNewAsync(Ip, Port, User, files, false);
            // Without overwrite, the existing O1000 fails while O4000 is written.
            Assert.Equal(new[] { (false, "O1000"), (true, "P4.nc(原 O4000)") }, results.Select(r => (r.state, r.fileName)));
            Assert.Equal("b", File.ReadAllText(Path.Combine(user, "O4000")));
            // The second run, with overwrite, succeeds for both and replaces O1000's text.
            Assert.All(await handler.UpLoadFileMoreNewAsync(Ip, Port, User, files, true), r => Assert.True(r.state));
            Assert.Equal("a", File.ReadAllText(Path.Combine(user, "O1000")));
        }

        [Fact]
        public async Task Deletes_a_program_and_reports_a_missing_one()
        {
            Assert.Equal("", await handler.DeleteFileAsync(Ip, Port, User + "O1000"));
            Assert.False(File.Exists(Path.Combine(user, "O1000")));
            // A second delete of the same path returns a non-empty message instead of throwing.
            Assert.NotEqual("", await handler.DeleteFileAsync(Ip, Port, User + "O1000"));
        }

        [Fact]
        public async Task Reports_run_alarm_and_offline_status()
        {
            // The status fields are static, so this test sets them itself and puts them back to 0
            // and empty strings before the last check.
            DispEZNcCommunication.MainProgram = "O1000";
            var idle = await handler.GetAcquisitionDataAsync(7, Ip, Port, "M700M");
            // With a main program set and no alarm, the status is Pause and that program is
            // reported as the current NC file.
            Assert.Equal((7, (short)DeviceStatusEnum.Pause, "O1000"), (idle.DeviceId, idle.Status, idle.CurrentNCFile));
            (DispEZNcCommunication.RunStatus, DispEZNcCommunication.Alarm) = (1, "EMG");
            // RunStatus 1 together with an alarm text gives ProductingFault.
            Assert.Equal((short)DeviceStatusEnum.ProductingFault, (await handler.GetAcquisitionDataAsync(7, Ip, Port)).Status);
            (DispEZNcCommunication.RunStatus, DispEZNcCommunication.Alarm, DispEZNcCommunication.MainProgram) = (0, "", "");
            // Port "0" yields Offline for the same device id.
            Assert.Equal((short)DeviceStatusEnum.Offline, (await handler.GetAcquisitionDataAsync(7, Ip, "0")).Status);
        }
    }
}
