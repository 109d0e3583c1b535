/*
 * Exercises CommonUtil's static helpers on small inputs: suffix filtering of FileInfo arrays,
 * grouping of program names, KND content cleanup, size formatting, the Siemens extension round
 * trip and process start. Each test that needs files creates its own temporary folder.
 */
using System.Net.NetworkInformation;
using Commons.Utils;
using Xunit;

namespace Program.Tests.Commons
{
    public class CommonUtilTests
    {
        [Fact]
        public void Filters_files_by_suffix_and_count()
        {
            var dir = Directory.CreateTempSubdirectory("cu");
            foreach (var name in new[] { "a.nc", "b.NC", "c.txt", "d", "e.mpf" }) File.WriteAllText(Path.Combine(dir.FullName, name), "");
            // GetFiles returns files in no set order, so they are sorted by name to make the
            // expected sequences fixed.
            var files = dir.GetFiles().OrderBy(f => f.Name).ToArray();
            // The suffix list is split on ';' and matched without regard to case, so "b.NC" passes
            // while "c.txt" and the extension-less "d" drop out.
            Assert.Equal(new[] { "a.nc", "b.NC", "e.mpf" }, CommonUtil.GetFilteredFiles(files, ".nc;.mpf").Select(f => f.Name));
            // The count variant keeps the first 2 of those matches in the given order.
            Assert.Equal(new[] { "a.nc", "b.NC" }, CommonUtil.GetFilteredFilesByCount(files, ".nc;.mpf", 2).Select(f => f.Name));
        }

        [Fact]
        public void Groups_names_of_the_same_program_number()
        {
            // "O0012.NC", "12.txt" and "O12" share the key "12" once the leading O, the zeros and
            // the extension are set aside. "OX1" keeps its O because no digits follow it, and keys
            // come out in first-seen order.
            var groups = CommonUtil.GetFileNameList(new List<string> { "O0012.NC", "12.txt", "O12", "A.nc", "OX1" });
            Assert.Equal(new[] { "12", "A", "OX1" }, groups.Keys);
            Assert.Equal(new[] { "O0012.NC", "12.txt", "O12" }, groups["12"]);
        }

        [Fact]
        public void KND_content_loses_percent_signs_and_program_header()
        {
            Assert.Equal("G00 X0\nM30\n", CommonUtil.GetKNDFormatContent("%\nO1234\nG00 X0\nM30\n%\n"));
            Assert.Equal("G00 X0", CommonUtil.GetKNDFormatContent("G00 X0"));
        }

        [Fact]
        public void Formats_file_sizes()
        {
            // 1536 / 1024 = 1.5 gives "1.5KB" and 1048576 / 1024² gives "1.0MB", with one decimal
            // place; 500 stays in bytes.
            Assert.Equal(new[] { "500Bytes", "1.5KB", "1.0MB" }, new long[] { 500, 1536, 1048576 }.Select(CommonUtil.FormatFileSize));
        }

        [Fact]
        public void Siemens_name_is_restored_after_removing_its_extension()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory("cu").FullName, "PART_1.MPF");
            Assert.Equal(path, CommonUtil.SiemensAddFileExtension(CommonUtil.SiemensRemoveFileExtension(path)));
        }

        [Fact]
        public void Starts_an_exe_without_an_address()
        {
            var dir = Directory.CreateTempSubdirectory("cu").FullName;
            var exe = Path.Combine(dir, "cu_start_test.exe");
            // The ".exe" is a shell script that creates a marker file, and SetUnixFileMode makes
            // it executable, which works on Unix hosts only.
            File.WriteAllText(exe, $"#!/bin/sh\ntouch '{dir}/started'\n");
            File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var used = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Select(e => e.Port);
            // Two ports from 20000–20099 that have no active TCP listener; every value in that
            // range fits in a short.
            var ports = Enumerable.Range(20000, 100).Except(used).Select(p => (short)p).ToArray();
            CommonUtil.StartExeProcess(dir, "cu_start_test", "", ports[0], ports[1]);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(dir, "started")), 5000));
        }
    }
}
