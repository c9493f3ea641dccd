/*
 * Provides the request, response, items and user members that routing and MVC filters read,
 * without a web server. The request reports the given path through Path and RawUrl, and as "~"
 * plus the path through AppRelativeCurrentExecutionFilePath. Members not overridden keep the
 * HttpContextBase behaviour of throwing NotImplementedException.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Web;

namespace Cms.Web.Tests
{
    /// <summary>
    /// A request for a path (with the browser's languages), as routing and filters read it, without a web server.
    /// </summary>
    public class FakeHttpContext : HttpContextBase
    {
        private readonly FakeRequest _request;
        private readonly FakeResponse _response = new FakeResponse();
        private readonly Hashtable _items = new Hashtable();

        /// <summary>
        /// With no languages given, UserLanguages is an empty array, not null.
        /// </summary>
        public FakeHttpContext(string path, params string[] userLanguages)
        {
            _request = new FakeRequest(path, userLanguages);
        }

        public override HttpRequestBase Request { get { return _request; } }
        public override HttpResponseBase Response { get { return _response; } }
        public override IDictionary Items { get { return _items; } }
        /// <summary>
        /// Settable and null until a test assigns a principal.
        /// </summary>
        public override IPrincipal User { get; set; }

        private class FakeRequest : HttpRequestBase
        {
            private readonly string _path;
            private readonly string[] _userLanguages;
            private readonly NameValueCollection _queryString = new NameValueCollection();
            public FakeRequest(string path, string[] userLanguages) { _path = path; _userLanguages = userLanguages; }
            public override string[] UserLanguages { get { return _userLanguages; } }
            public override NameValueCollection QueryString { get { return _queryString; } }
            /// <summary>
            /// "/admin/cmspage" becomes "~/admin/cmspage".
            /// </summary>
            public override string AppRelativeCurrentExecutionFilePath { get { return "~" + _path; } }
            /// <summary>
            /// No extra path info, so the whole path is matched by the route URL.
            /// </summary>
            public override string PathInfo { get { return string.Empty; } }
            public override string RawUrl { get { return _path; } }
            public override string Path { get { return _path; } }
            public override string HttpMethod { get { return "GET"; } }
        }

        private class FakeResponse : HttpResponseBase
        {
            private readonly FakeCachePolicy _cache = new FakeCachePolicy();
            public override HttpCachePolicyBase Cache { get { return _cache; } }
        }

        private class FakeCachePolicy : HttpCachePolicyBase
        {
            /// <summary>
            /// Both cache calls do nothing, so code that sets caching can run without a real
            /// response.
            /// </summary>
            public override void SetProxyMaxAge(TimeSpan delta) { }
            public override void AddValidationCallback(HttpCacheValidateHandler handler, object data) { }
        }
    }
}
