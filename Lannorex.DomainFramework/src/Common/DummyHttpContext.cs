using System;
using System.Collections;
using System.Web;

namespace Lannorex.DomainFramework.Common
{
    /// <summary>
    /// Контекст вне HTTP-запроса: одно хранилище Items на поток.
    /// </summary>
    public class DummyHttpContext : HttpContextBase
    {
        [ThreadStatic]
        private static DummyHttpContext _instance;

        private readonly IDictionary _items = new Hashtable();

        /// <summary>
        /// Контекст текущего потока.
        /// </summary>
        public static DummyHttpContext GetInstance()
        {
            return _instance ?? (_instance = new DummyHttpContext());
        }

        public override IDictionary Items
        {
            get { return _items; }
        }
    }
}
