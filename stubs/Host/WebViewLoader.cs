// Stands in for the phone platform's web view: loads pages (loopback only) and raises Navigating/Navigated.
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace NorvoNo.Host
{
    internal static class WebViewLoader
    {
        private static readonly ConditionalWeakTable<WebView, string> _watched = new ConditionalWeakTable<WebView, string>();
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            CookieContainer = new CookieContainer(),
        });

        // Called for each WebView that joins the app: loads its source now and whenever it changes.
        public static void Watch(WebView webView)
        {
            if (_watched.TryGetValue(webView, out _))
            {
                return;
            }
            _watched.Add(webView, null);
            webView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                {
                    LoadSource(webView);
                }
            };
            LoadSource(webView);
        }

        private static void LoadSource(WebView webView)
        {
            if (webView.Source is UrlWebViewSource source && !string.IsNullOrEmpty(source.Url))
            {
                PhoneHost.Loop.Post(_ => Load(webView, source.Url), null);
            }
        }

        // Like a browser: Navigating for every URL (a redirect too), Navigated when a page has loaded.
        // An async void on the main loop, so PhoneHost.RunUntilIdle waits for it.
        public static async void Load(WebView webView, string url)
        {
            var controller = (IWebViewController)webView;
            for (var hop = 0; hop < 20; hop++)
            {
                if (!IsShown(webView))
                {
                    return;
                }
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                controller.SendNavigating(navigating);
                if (navigating.Cancel)
                {
                    return;
                }
                HttpResponseMessage response;
                try
                {
                    var uri = new Uri(url);
                    if (!uri.IsLoopback)
                    {
                        throw new HttpRequestException("The stand-in web view only reaches 127.0.0.1.");
                    }
                    response = await _client.GetAsync(uri);
                }
                catch (Exception)
                {
                    Finish(webView, url, WebNavigationResult.Failure);
                    return;
                }
                var code = (int)response.StatusCode;
                if (code >= 300 && code < 400 && response.Headers.Location != null)
                {
                    url = new Uri(new Uri(url), response.Headers.Location).ToString();
                    continue;
                }
                Finish(webView, url, response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure);
                return;
            }
            Finish(webView, url, WebNavigationResult.Failure);
        }

        private static void Finish(WebView webView, string url, WebNavigationResult result)
        {
            if (!IsShown(webView))
            {
                return;
            }
            var source = new UrlWebViewSource { Url = url };
            ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
        }

        // A web view whose page left the app has no renderer any more: it raises nothing.
        private static bool IsShown(Element element)
        {
            while (element != null && !(element is Application))
            {
                element = element.Parent;
            }
            return element != null;
        }
    }
}
