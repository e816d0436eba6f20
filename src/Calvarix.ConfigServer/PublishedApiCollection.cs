namespace Calvarix.ConfigServer
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;

    /// <summary>
    /// A set of published APIs.
    /// </summary>
    public sealed class PublishedApiCollection : EntityCollectionBase<PublishedApi>
    {
        /// <summary>
        /// The parent is either a software module or something else, such as the store itself.
        /// Insert and serialize behaviour depend on which it is.
        /// </summary>
        internal PublishedApiCollection(object parent)
            : base(parent)
        {
        }

        internal override string XmlElementName => "PublishedAPIs";

        /// <inheritdoc/>
        protected override bool ShouldSerializeReferences => Parent is SoftwareModule;

        /// <inheritdoc/>
        protected override PublishedApi CreateItem(XmlReader reader)
        {
            if (reader.Name == "CalvarixPublishedAPI")
            {
                return new PublishedApi();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the <see cref="PublishedApi"/> for the specified name, type, and version.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <returns>The published API that has the specified name, type, and version.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        /// <exception cref="KeyNotFoundException">
        /// The specified name, type, and version was not found in the collection.
        /// </exception>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1043:UseIntegralOrStringArgumentForIndexers",
            Justification = "I really want to use an enumeration here rather than a string.")]
        public PublishedApi this[CalvarixPublishedApiName name, CalvarixPublishedApiType type, int majorVersion, int minorVersion]
        {
            get
            {
                // The enum overload builds the same key as the string overload through
                // TypeToString, so both overloads reach the same entries.
                return IndexerGet(PublishedApi.CreateKey(name, type, majorVersion, minorVersion));
            }
        }

        /// <summary>
        /// Determines whether the <see cref="PublishedApiCollection"/> contains a published API with the
        /// specified name, type, minor version, and major version.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <returns>
        /// True if the <see cref="PublishedApiCollection"/> contains a published API with the
        /// specified name, type, minor version, and major version; otherwise, false.
        /// </returns>
        public bool ContainsKey(CalvarixPublishedApiName name, CalvarixPublishedApiType type, int majorVersion, int minorVersion)
        {
            return InnerDictionary.ContainsKey(PublishedApi.CreateKey(name, type, majorVersion, minorVersion));
        }

        /// <summary>
        /// Removes the published API with the specified name, type, minor version, and major version from
        /// the <see cref="PublishedApiCollection"/>.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <returns>
        /// True if the published API is successfully found and removed; otherwise, false. This method returns
        /// false if the published API name is not found in the <see cref="PublishedApiCollection"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// The collection contains multiple published API names with the specified name, type, minor version, and
        /// major version.
        /// </exception>
        public bool Remove(CalvarixPublishedApiName name, CalvarixPublishedApiType type, int majorVersion, int minorVersion)
        {
            return RemoveCore(PublishedApi.CreateKey(name, type, majorVersion, minorVersion));
        }

        /// <summary>
        /// Gets the value associated with the specified name, type, minor version, and major version.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <param name="value">
        /// When this method returns, contains the
        /// value associated with the specified name, type, minor version, and major version, if the specified
        /// name type, minor version, and major version is found; otherwise, the default value for the value parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// True if the <see cref="PublishedApiCollection"/> contains a published API name with the specified client
        /// name; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        public bool TryGetValue(
            CalvarixPublishedApiName name,
            CalvarixPublishedApiType type,
            int majorVersion,
            int minorVersion,
            out PublishedApi value)
        {
            return TryGetValueCore(PublishedApi.CreateKey(name, type, majorVersion, minorVersion), out value);
        }

        /// <summary>
        /// Gets the <see cref="PublishedApi"/> for the specified name, type, and version.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <returns>The published API that has the specified name, type, and version.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        /// <exception cref="KeyNotFoundException">
        /// The specified name, type, and version was not found in the collection.
        /// </exception>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1043:UseIntegralOrStringArgumentForIndexers",
            Justification = "Xml serializer requires string parameter")]
        public PublishedApi this[string name, string type, int majorVersion, int minorVersion]
        {
            get
            {
                return IndexerGet(PublishedApi.CreateKey(name, type, majorVersion, minorVersion));
            }
        }

        /// <summary>
        /// Determines whether the <see cref="PublishedApiCollection"/> contains a published API with the
        /// specified name, type, minor version, and major version.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <returns>
        /// True if the <see cref="PublishedApiCollection"/> contains a published API with the
        /// specified name, type, minor version, and major version; otherwise, false.
        /// </returns>
        public bool ContainsKey(string name, string type, int majorVersion, int minorVersion)
        {
            return InnerDictionary.ContainsKey(PublishedApi.CreateKey(name, type, majorVersion, minorVersion));
        }

        /// <summary>
        /// Removes the published API with the specified name, type, minor version, and major version from
        /// the <see cref="PublishedApiCollection"/>.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <returns>
        /// True if the published API is successfully found and removed; otherwise, false. This method returns
        /// false if the published API name is not found in the <see cref="PublishedApiCollection"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// The collection contains multiple published API names with the specified name, type, minor version, and
        /// major version.
        /// </exception>
        public bool Remove(string name, string type, int majorVersion, int minorVersion)
        {
            return RemoveCore(PublishedApi.CreateKey(name, type, majorVersion, minorVersion));
        }

        /// <summary>
        /// Gets the value associated with the specified name, type, minor version, and major version.
        /// </summary>
        /// <param name="name">The published API name.</param>
        /// <param name="type">The published API type.</param>
        /// <param name="majorVersion">The published API major version.</param>
        /// <param name="minorVersion">The published API minor version.</param>
        /// <param name="value">
        /// When this method returns, contains the
        /// value associated with the specified name, type, minor version, and major version, if the specified
        /// name type, minor version, and major version is found; otherwise, the default value for the value parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// True if the <see cref="PublishedApiCollection"/> contains a published API name with the specified client
        /// name; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        public bool TryGetValue(
            string name,
            string type,
            int majorVersion,
            int minorVersion,
            out PublishedApi value)
        {
            return TryGetValueCore(PublishedApi.CreateKey(name, type, majorVersion, minorVersion), out value);
        }

        /// <inheritdoc />
        protected override void OnInsert(string key, PublishedApi value)
        {
            // Only a software module's list is checked, because its entries must be the same
            // instances held in the store's master list.
            if (Parent is SoftwareModule softwareModule)
            {
                // The module's store is used as a fallback when this collection has none of its
                // own.
                var configStore = ConfigStore ?? softwareModule.ConfigStore;
                if (configStore != null)
                {
                    // A missing key means the API was never added to the store. A different
                    // instance under the same key is also rejected.
                    if (!configStore.PublishedApis.TryGetValue(
                        value.Name,
                        value.Type,
                        value.MajorVersion,
                        value.MinorVersion,
                        out var configStorePublishedApi))
                    {
                        throw ErrorService.EntityNotInConfigStore(softwareModule, value);
                    }
                    else if (value != configStorePublishedApi)
                    {
                        throw ErrorService.EntityAlreadyInConfigStore(softwareModule, value);
                    }
                }
            }
        }

        /// <inheritdoc />
        protected override void OnRemove(string key, PublishedApi value)
        {
            // This runs for the store's master collection. Removal is refused while any software
            // module lists the API, or refers to it through an CalvarixApiReference data component.
            if (Parent is SoftwareModule)
            {
                return;
            }

            foreach (var configStoreModule in ConfigStore.SoftwareModules)
            {
                foreach (var referencedPublishedApi in configStoreModule.PublishedAPIs)
                {
                    if (referencedPublishedApi == value)
                    {
                        throw ErrorService.CannotDeleteReferencedEntity(value);
                    }
                }

                // Data components are checked as well, because an API reference there is a second
                // way a module can depend on the API.
                foreach (var item in configStoreModule.DataComponents)
                {
                    if (item is CalvarixApiReference referencedPublishedApiReference)
                    {
                        if (referencedPublishedApiReference.PublishedApi == value)
                        {
                            throw ErrorService.CannotDeleteReferencedEntity(value);
                        }
                    }
                }
            }

            base.OnRemove(key, value);
        }
    }
}
