// Stand-in for BestHTTP (HTTPManager, HTTPProxy, the logger, Authentication.Credentials and the
// enums and delegates): the global settings that the requests read. Requests are real HTTP through
// System.Net (see HTTPRequest.cs); their callbacks run on the engine's main thread.
using System;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options
    }

    /// <summary>In this order: a state above Finished is a failure, one at or below Processing is still under way.</summary>
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    public static class HTTPManager
    {
        private static bool isSetUp;

        /// <summary>The proxy that new requests use; null: they connect directly.</summary>
        public static HTTPProxy Proxy { get; set; }
        public static global::BestHTTP.Logger.ILogger Logger { get; set; } = new global::BestHTTP.Logger.DefaultLogger();
        public static byte MaxConnectionPerServer { get; set; } = 4;
        public static bool KeepAliveDefaultValue { get; set; } = true;
        public static int MaxRedirects { get; set; } = 10;
        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);

        /// <summary>Prepares the manager; requests call it themselves on their first Send.</summary>
        public static void Setup()
        {
            if (isSetUp) return;
            isSetUp = true;
            Logger.Information("HTTPManager", "Setup done");
        }
    }

    public sealed class HTTPProxy
    {
        public HTTPProxy(Uri address) : this(address, null, false, true, true) { }
        public HTTPProxy(Uri address, Authentication.Credentials credentials) : this(address, credentials, false, true, true) { }
        public HTTPProxy(Uri address, Authentication.Credentials credentials, bool isTransparent) : this(address, credentials, isTransparent, true, true) { }
        public HTTPProxy(Uri address, Authentication.Credentials credentials, bool isTransparent, bool sendWholeUri) : this(address, credentials, isTransparent, sendWholeUri, true) { }

        public HTTPProxy(Uri address, Authentication.Credentials credentials, bool isTransparent, bool sendWholeUri, bool nonTransparentForHTTPS)
        {
            Address = address;
            Credentials = credentials;
            IsTransparent = isTransparent;
            SendWholeUri = sendWholeUri;
            NonTransparentForHTTPS = nonTransparentForHTTPS;
        }

        public Uri Address { get; set; }
        public Authentication.Credentials Credentials { get; set; }
        public bool IsTransparent { get; set; }
        public bool SendWholeUri { get; set; }
        public bool NonTransparentForHTTPS { get; set; }
    }
}

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }

    public sealed class Credentials
    {
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) { }

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            Type = type;
            UserName = userName;
            Password = password;
        }

        public AuthenticationTypes Type { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
    }
}

namespace BestHTTP.Logger
{
    public enum Loglevels : byte
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }

    public interface ILogger
    {
        Loglevels Level { get; set; }
        void Verbose(string division, string verb);
        void Information(string division, string info);
        void Warning(string division, string verb);
        void Error(string division, string verb);
        void Exception(string division, string msg, System.Exception ex);
    }

    /// <summary>Writes to the engine's log the messages at or above Level.</summary>
    public class DefaultLogger : ILogger
    {
        public Loglevels Level { get; set; } = Debug.isDebugBuild ? Loglevels.Warning : Loglevels.Error;

        public void Verbose(string division, string verb)
        {
            if (Level <= Loglevels.All) Debug.Log("I [" + division + "]: " + verb);
        }

        public void Information(string division, string info)
        {
            if (Level <= Loglevels.Information) Debug.Log("I [" + division + "]: " + info);
        }

        public void Warning(string division, string verb)
        {
            if (Level <= Loglevels.Warning) Debug.LogWarning("W [" + division + "]: " + verb);
        }

        public void Error(string division, string verb)
        {
            if (Level <= Loglevels.Error) Debug.LogError("Err [" + division + "]: " + verb);
        }

        public void Exception(string division, string msg, System.Exception ex)
        {
            if (Level <= Loglevels.Exception) Debug.LogError("Ex [" + division + "]: " + msg + " - Message: " + (ex == null ? "" : ex.Message) + " StackTrace: " + (ex == null ? "" : ex.StackTrace));
        }
    }
}
