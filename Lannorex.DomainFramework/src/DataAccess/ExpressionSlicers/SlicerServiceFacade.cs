namespace Lannorex.DomainFramework.DataAccess.ExpressionSlicers
{
    /// <summary>
    /// Срезы данных приложения.
    /// </summary>
    public static class SlicerServiceFacade
    {
        private static readonly SlicerService _service = new SlicerService();

        /// <summary>
        /// Регистрация срезов.
        /// </summary>
        public static ISlicerService Current
        {
            get { return _service; }
        }

        /// <summary>
        /// Срезы, действующие сейчас.
        /// </summary>
        public static ISlicerScope Scope
        {
            get { return _service; }
        }
    }
}
