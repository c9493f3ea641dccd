using System.Collections.Specialized;
using System.IO;
using System.Web;

namespace Cms.Database.Tests
{
    /// <summary>
    /// A request as the media and form actions use it: the server maps paths as the test context
    /// does, and the request carries the posted form.
    /// </summary>
    public class FakeHttpContext : HttpContextBase
    {
        private readonly HttpServerUtilityBase _server = new FakeServer();
        private readonly HttpRequestBase _request;

        public FakeHttpContext(NameValueCollection form = null)
        {
            _request = new FakeRequest(form ?? new NameValueCollection());
        }

        public override HttpServerUtilityBase Server { get { return _server; } }
        public override HttpRequestBase Request { get { return _request; } }

        private class FakeRequest : HttpRequestBase
        {
            private readonly NameValueCollection _form;
            public FakeRequest(NameValueCollection form) { _form = form; }
            public override NameValueCollection Form { get { return _form; } }
        }

        private class FakeServer : HttpServerUtilityBase
        {
            public override string MapPath(string path) { return new TestCmsContext().MapPath(path); }
            public override string UrlDecode(string s) { return HttpUtility.UrlDecode(s); }
        }
    }

    /// <summary>
    /// The files of an upload request: one file with its content type.
    /// </summary>
    public class FakePostedFiles : HttpFileCollectionBase
    {
        private readonly HttpPostedFileBase _file;

        public FakePostedFiles(string contentType, byte[] content) { _file = new FakePostedFile(contentType, content); }

        public override int Count { get { return 1; } }
        public override HttpPostedFileBase this[int index] { get { return _file; } }

        private class FakePostedFile : HttpPostedFileBase
        {
            private readonly string _contentType;
            private readonly Stream _stream;

            public FakePostedFile(string contentType, byte[] content) { _contentType = contentType; _stream = new MemoryStream(content); }

            public override string ContentType { get { return _contentType; } }
            public override Stream InputStream { get { return _stream; } }
        }
    }

    /// <summary>
    /// The uploading user's session.
    /// </summary>
    public class FakeSession : HttpSessionStateBase
    {
        public override string SessionID { get { return "test"; } }
    }
}
