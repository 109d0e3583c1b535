/*
 * Checks that MAZAKHandler and OKUMAHandler refuse paths outside \\ip, each with its own message.
 */
using Commons;
using Commons.MAZAK;
using Commons.OKUMA;
using Xunit;

namespace Program.Tests.Commons
{
    /// <summary>MAZAK and OKUMA reach the machine through its share \\ip; nothing outside it is touched.</summary>
    public class ShareHandlerTests
    {
        public static TheoryData<IDNCHandler, string> Handlers => new() { { new MAZAKHandler(), "轉換分享路徑失敗" }, { new OKUMAHandler(), "机器IP与文件路径不匹配" } };

        [Theory, MemberData(nameof(Handlers))]
        public async Task A_path_outside_the_machine_share_is_refused(IDNCHandler handler, string message)
        {
            string file = Path.GetTempFileName();
            Assert.Equal(message, await handler.DeleteFileAsync("127.0.0.1", "", file));
            Assert.True(File.Exists(file));
        }

        [Theory, MemberData(nameof(Handlers))]
        public async Task A_file_name_with_dot_dot_is_refused(IDNCHandler handler, string message)
        {
            // A target name that climbs out of the share with ..\ fails with a non-empty message.
            var (state, msg) = await handler.UpLoadFileNewAsync("127.0.0.1", "", "x", @"\\127.0.0.1\share\", @"..\..\evil.nc", false);
            Assert.False(state);
            Assert.NotEqual("", msg);
        }
    }
}
