/*
 * Wraps one IPv4 TCP socket to a controller given as an IP string and port, and exchanges byte
 * commands for reply telegrams over it. Login and LogOut each send one command through BeginSend,
 * read one reply through BeginReceive, and compare its Control text to a resource string, keeping
 * the logged-in modes in a list. BeginSend and BeginReceive share the args, tokenSource,
 * socketError and result fields, so only one operation can be in flight at a time. The completion
 * handlers record the outcome and cancel the token to end the caller's 5-second wait early. The
 * expected order is construct, ConnectAsync, Login, exchange telegrams, then DisconnectAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Commons.HEIDENHAIN
{
    public class AsyncSocketClient : IDisposable
    {
        #region Fields
        private Socket socket;
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Filled only by ReceiveCompleted and cleared at the start of each receive, so null after
        /// a receive means no completion arrived during the wait.
        /// </summary>
        private Telegrams? result;
        private string m_server;
        private int m_port;
        /// <summary>
        /// Stays null if the wait runs out before a completion, and null is not Success, so a
        /// timeout surfaces as an error.
        /// </summary>
        private SocketError? socketError = null;
        /// <summary>
        /// Marks the current operation; completion handlers compare against it to tell a late,
        /// timed-out operation from the live one.
        /// </summary>
        private SocketAsyncEventArgs args;
        #endregion

        public bool Connected { get { return this.socket != null && this.socket.Connected; } }
        public string Server { get { return this.m_server; } }
        public int Port { get { return this.m_port; } }

        /// <summary>
        /// Modes that got an OK reply; Login skips a mode already listed, and DisconnectAsync logs
        /// out each one.
        /// </summary>
        private List<LoginCommandEnum> LoginCommandEnums = new();
        #region Constructor
        public AsyncSocketClient(string _server, int _port)
        {
            // Fields are still null and 0 here, so this returns early only for a null server with
            // port 0, leaving socket null and making later calls throw.
            if (this.m_server == _server && this.m_port == _port)
            {
                return;
            }
            this.m_server = _server;
            this.m_port = _port;
            this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // These timeouts govern synchronous Send and Receive only; the async calls below are
            // bounded by the Task.Delay instead.
            this.socket.ReceiveTimeout = 5000;
            this.socket.SendTimeout = 5000;
        }
        #endregion
        #region Connect
        public Task ConnectAsync()
        {
            if (this.socket == null)
                throw new Exception(Resource.SocketClient_Not_Initialized);
            if (!this.socket.Connected)
            {
                // IPAddress.Parse needs a literal address, so a host name throws FormatException
                // rather than being resolved.
                return this.socket.ConnectAsync(new IPEndPoint(IPAddress.Parse(m_server), m_port));
            }
            return Task.CompletedTask;
        }

        #endregion
        #region Login
        public async Task<bool> Login(LoginCommandEnum loginCommandEnum)
        {
            if (this.LoginCommandEnums.Contains(loginCommandEnum))
            {
                // 已經登入過了
                return true;
            }

            byte[] ControlCode;
            switch (loginCommandEnum)
            {
                case LoginCommandEnum.INSPECT:
                    ControlCode = SendCommand.A_LGINSPECT;
                    break;
                case LoginCommandEnum.FILE:
                    ControlCode = SendCommand.A_LGFILE;
                    break;
                case LoginCommandEnum.DNC:
                    ControlCode = SendCommand.A_LGDNC;
                    break;
                default:
                    return false;
            }

            // A mode counts as logged in only when the single reply's Control matches the OK
            // string.
            await this.BeginSend(ControlCode);
            var result = await this.BeginReceive();

            if (result.Control == Resource.SocketClient_LOGIN_OK)
            {
                if(!this.LoginCommandEnums.Contains(loginCommandEnum))
                    this.LoginCommandEnums.Add(loginCommandEnum);
                return true;
            }
            return false;
        }
        #endregion

        public async Task<bool> LogOut(LoginCommandEnum loginCommandEnum)
        {
            if (!this.LoginCommandEnums.Contains(loginCommandEnum))
            {
                // 還沒登入過
                return true;
            }
            // FILE has no logout command, so it is just dropped from the list.
            if (loginCommandEnum == LoginCommandEnum.FILE)
            {
                // 特殊登入方式, 沒有登出的指令, 直接移除登入狀態
                this.LoginCommandEnums.Remove(loginCommandEnum);
                return true;
            }

            byte[] ControlCode;
            switch (loginCommandEnum)
            {
                case LoginCommandEnum.INSPECT:
                    ControlCode = SendCommand.A_LOINSPECT;
                    break;
                case LoginCommandEnum.DNC:
                    ControlCode = SendCommand.A_LODNC;
                    break;
                default:
                    return false;
            }

            await this.BeginSend(ControlCode);
            var result = await this.BeginReceive();

            // Logout success is judged by the same OK string as login.
            if (result.Control == Resource.SocketClient_LOGIN_OK)
            {
                this.LoginCommandEnums.Remove(loginCommandEnum);
                return true;
            }
            return false;
        }

        public async Task BeginSend(byte[] data)
        {
            if (this.socket == null)
                throw new Exception(Resource.SocketClient_Not_Initialized);

            this.socketError = null;
            // Cancelling the old token ends any wait still pending from an earlier call before a
            // new token replaces it.
            if (this.tokenSource != null)
            {
                this.tokenSource.Cancel();
                this.tokenSource = null;
            }

            this.tokenSource = new();
            // Storing the new args makes it the current operation, so a late completion of an
            // older one is ignored and disposed.
            var a = this.args = new SocketAsyncEventArgs();
            a.Completed += SendCompleted;
            a.SetBuffer(data, 0, data.Length);
            // SendAsync returns false when it finished synchronously; Completed is not raised
            // then, so the handler is called directly.
            if (!socket.SendAsync(a))
            {
                this.SendCompleted(a);
            }
            else
            {
                try
                {
                    // Waits at most 5 seconds; SendCompleted cancels the token to end the wait as
                    // soon as the send finishes.
                    await Task.Delay(5000, tokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
            // Throws both on a socket error and on a timeout, where socketError is still null.
            if (this.socketError != SocketError.Success)
            {
                throw new Exception(Resource.SocketClient_SendError + $"{socketError}");
            }
        }

        #region Receive
        /// <summary>
        /// 外部只需要呼叫這個, <br/>
        /// 不需要Completed 事件
        /// </summary>
        public async Task<Telegrams> BeginReceive()
        {
            if (this.socket == null)
                throw new Exception(Resource.SocketClient_Not_Initialized);

            this.socketError = null;
            if (this.tokenSource != null)
            {
                this.tokenSource.Cancel();
                this.tokenSource = null;
            }
            this.tokenSource = new();
            var a = this.args = new SocketAsyncEventArgs();
            a.Completed += ReceiveCompleted;
            // One receive reads at most 2048 bytes, so a longer reply comes back cut at that size.
            var length = 2048;
            a.SetBuffer(new byte[length], 0, length);
            this.result = null;
            if (!this.socket.ReceiveAsync(a))
            {
                this.ReceiveCompleted(a);
            }
            else
            {
                try
                {
                    await Task.Delay(5000, tokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
            if (this.socketError != SocketError.Success)
            {
                throw new Exception(Resource.SocketClient_ReceiveError + $"{socketError}");
            }
            // The empty-Control check also rejects the default Telegrams that ReceiveCompleted
            // stores when no bytes arrived.
            if (this.result == null || this.result.Value.Control == string.Empty)
            {
                throw new Exception(Resource.SocketClient_ReceiveError_Message);
            }
            return this.result.Value;
        }
        private void SendCompleted(object? sender, SocketAsyncEventArgs a)
            => this.SendCompleted(a);
        private void SendCompleted(SocketAsyncEventArgs a)
        {
            // An operation that already timed out completes late; it must not touch the current one.
            if (a != this.args)
            {
                a.Dispose();
                return;
            }
            this.socketError = a.SocketError;
            // Wakes the Task.Delay in BeginSend.
            this.tokenSource?.Cancel();
            a.Dispose();
        }
        private void ReceiveCompleted(object? sender, SocketAsyncEventArgs a)
            => this.ReceiveCompleted(a);
        private void ReceiveCompleted(SocketAsyncEventArgs a)
        {
            // A late reply to an operation that already timed out is dropped.
            if (a != this.args)
            {
                a.Dispose();
                return;
            }
            this.socketError = a.SocketError;
            if (a.SocketError == SocketError.Success && // 是否成功!
            a.BytesTransferred > 0 && // 有沒有接收到資料!
            a.Buffer != null) // 只是一個雙重確認而已
            {
                // Only the first BytesTransferred bytes of the 2048-byte buffer hold reply data.
                this.result = new Telegrams(a.BytesTransferred, a.Buffer);
            }
            else
            {
                // Zero bytes or an error gives a default Telegrams, which BeginReceive then
                // rejects.
                this.result = new Telegrams();
            }
            this.tokenSource?.Cancel();
            a.Dispose();
        }

        #endregion

        #region Dispose
        /// <summary>
        /// As async void, Dispose returns at the first await, before logout and close finish;
        /// awaiting DisconnectAsync is the way to wait for them.
        /// </summary>
        public async void Dispose()
        {
            await DisconnectAsync();
        }
        public async Task DisconnectAsync()
        {
            if (this.socket != null)
            {
                if (this.socket.Connected)
                {
                    try
                    {
                        // Iterates a copy because LogOut removes entries from LoginCommandEnums
                        // while the loop runs.
                        foreach (var loginCommandEnum in this.LoginCommandEnums.Select(f=>f).ToList())
                        {
                            await this.LogOut(loginCommandEnum);
                        }
                        // An exception from any logout skips this reset, but the socket is still
                        // shut down and closed below.
                        this.LoginCommandEnums = new();
                    }
                    catch
                    {

                    }
                    try
                    {
                        // Shutdown ends both directions before Close releases the socket.
                        this.socket.Shutdown(SocketShutdown.Both);
                    }
                    catch
                    {

                    }
                }
                try
                {
                    this.socket.Close();
                    // With socket null, Connected reads false and every later call throws the
                    // not-initialized error, so reconnecting needs a new instance.
                    this.socket = null;
                }
                catch
                {

                }
            }
        }
        #endregion
    }
}
