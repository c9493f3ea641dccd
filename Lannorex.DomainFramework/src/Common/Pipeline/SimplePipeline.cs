using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.Common.Pipeline
{
    /// <summary>
    /// Цепочка шагов над списком: каждый шаг получает результат предыдущего.
    /// </summary>
    public class SimplePipeline<T>
    {
        private readonly List<Func<IList<T>, IList<T>>> _steps = new List<Func<IList<T>, IList<T>>>();

        /// <summary>
        /// Добавляет шаг в конец цепочки.
        /// </summary>
        public SimplePipeline<T> Register(Func<IList<T>, IList<T>> step)
        {
            Guard.ArgumentNotNull(step, "step");
            _steps.Add(step);
            return this;
        }

        /// <summary>
        /// Выполняет шаги по порядку (первый получает null) и возвращает результат последнего.
        /// </summary>
        public IList<T> ReturnChain()
        {
            IList<T> result = null;
            foreach (var step in _steps)
            {
                result = step(result);
            }
            return result;
        }
    }
}
