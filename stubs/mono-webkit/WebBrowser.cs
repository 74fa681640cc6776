// Stand-in for the browser engine behind System.Windows.Forms.WebBrowser, which Mono has none of here.
// With MONO_BROWSER_ENGINE=webkit, Mono's Mono.WebBrowser.Manager loads this assembly (mono-webkit) and creates
// Mono.WebKit.WebBrowser. Navigation.Go(url) fetches the page with System.Net.WebClient (which honours http_proxy)
// and raises LoadStarted, LoadCommited and LoadFinished; a WebException is left to the caller. The document
// answers GetElementsByTagName with the fetched page's tags, and each element GetAttribute from its attributes.
// Nothing is rendered; the other members do nothing.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
#pragma warning disable 67 // events that nothing here raises
    public class WebBrowser : IWebBrowser
    {
        private string page = "";

        public WebBrowser()
        {
            Navigation = Answer<INavigation>(Navigate);
            Document = Answer<IDocument>(call => call.MethodName == "GetElementsByTagName"
                ? Answer<IElementCollection>(Elements((string)call.InArgs[0]))
                : null);
        }

        public bool Load(IntPtr handle, int width, int height) { return true; }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { }
        public void Render(string html) { }
        public void Render(string html, string uri, string contentType) { }
        public void ExecuteScript(string script) { }

        public bool Initialized { get { return true; } }
        public IWindow Window { get { return null; } }
        public IDocument Document { get; private set; }
        public INavigation Navigation { get; private set; }
        public bool Offline { get; set; }

        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        // INavigation: Go(url) loads the page; the other calls do nothing.
        private object Navigate(IMethodCallMessage call)
        {
            if (call.MethodName == "Go" && call.InArgs[0] is string)
            {
                string url = (string)call.InArgs[0];
                using (WebClient client = new WebClient())
                {
                    page = client.DownloadString(url);
                }
                LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
                LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
            }
            return null;
        }

        // The page's elements of one tag, each answering GetAttribute from that tag's attributes ("" when absent).
        private Func<IMethodCallMessage, object> Elements(string tag)
        {
            List<IElement> elements = new List<IElement>();
            foreach (Match element in Regex.Matches(page, "<" + Regex.Escape(tag) + @"\b([^>]*)>", RegexOptions.IgnoreCase))
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match attribute in Regex.Matches(element.Groups[1].Value, @"([\w-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))"))
                {
                    attributes[attribute.Groups[1].Value] = WebUtility.HtmlDecode(attribute.Groups[2].Value + attribute.Groups[3].Value + attribute.Groups[4].Value);
                }
                elements.Add(Answer<IElement>(call =>
                {
                    string value;
                    return call.MethodName == "GetAttribute" && attributes.TryGetValue((string)call.InArgs[0], out value) ? value : "";
                }));
            }
            return call => call.MethodName == "GetEnumerator" ? (object)elements.GetEnumerator() : null;
        }

        // An object of interface T whose calls are answered by one function: the DOM interfaces have hundreds of
        // members, of which the control calls a few.
        private static T Answer<T>(Func<IMethodCallMessage, object> answer)
        {
            return (T)new Answering(typeof(T), answer).GetTransparentProxy();
        }

        private class Answering : RealProxy
        {
            private readonly Func<IMethodCallMessage, object> answer;

            public Answering(Type type, Func<IMethodCallMessage, object> answer) : base(type)
            {
                this.answer = answer;
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                Type returns = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object value = answer(call);
                if (value == null && returns.IsValueType && returns != typeof(void))
                {
                    value = Activator.CreateInstance(returns);
                }
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
#pragma warning restore 67
}
