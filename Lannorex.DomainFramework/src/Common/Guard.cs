namespace Lannorex.DomainFramework.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    public static class Guard
    {
        /// <summary>
        /// Checks reference for null
        /// </summary>
        /// <param name="argument">Reference value to check for null</param>
        /// <param name="argumentName">Name of argument, will be used in exception message</param>
        public static void ArgumentNotNull(object argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName, 
                    string.Format(CultureInfo.CurrentCulture, Resource.NullReferenceError, argumentName));
        }

        /// <summary>
        /// Checks collection for null or empty
        /// </summary>
        /// <param name="collection">Reference to collection object for checking</param>
        /// <param name="argumentName">Name of argument, will be used in exception message</param>
        public static void ArgumentNotEmpty(ICollection collection, string argumentName)
        {
            // A null collection is reported under the name "collection", not argumentName.
            ArgumentNotNull(collection, "collection");
            // argumentName must itself be non-null and non-empty before the collection is checked.
            ArgumentNotEmpty(argumentName, "argumentName");

            // An empty collection throws ArgumentOutOfRangeException, while a null one throws
            // ArgumentNullException, so callers can tell the two apart.
            if (collection.Count == 0)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.CurrentCulture, Resource.CollectionCannotBeEmpty, argumentName));
            }
        }

        /// <summary>
        /// Checks collection of elements of generic type <typeparamref name="T"/> for null or empty
        /// </summary>
        /// <param name="collection">Generic collectionfor checking</param>
        /// <param name="argumentName">Name of argument, will be used in exception message</param>
        public static void ArgumentNotEmpty<T>(ICollection<T> collection, string argumentName)
        {
            // Same rules as the non-generic overload. This overload is needed because
            // ICollection<T> does not derive from ICollection.
            ArgumentNotNull(collection, "collection");
            ArgumentNotEmpty(argumentName, "argumentName");

            if (collection.Count == 0)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.CurrentCulture, Resource.CollectionCannotBeEmpty, argumentName));
            }
        }

        /// <summary>
        /// Checks string for null or empty
        /// </summary>
        /// <param name="argument">String value for checking</param>
        /// <param name="argumentName">Name of argument, will be used in exception message</param>
        public static void ArgumentNotEmpty(string argument, string argumentName)
        {
            // The name is checked first, so a missing argumentName throws even when the argument
            // is valid.
            if (string.IsNullOrEmpty(argumentName))
            {
                throw new ArgumentNullException(argumentName);
            }

            // A null string gives ArgumentNullException, and an empty one gives
            // ArgumentOutOfRangeException.
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }

            if (argument.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.CurrentCulture, Resource.StringCannotBeEmpty, argumentName));
            }
        }
    }
}
