namespace Archmage
{
    using System;
    using Archmage.DataStructure;

    /// <summary>
    /// Service definition loaded from a template folder; names, icons and descriptions are resolved
    /// per context.
    /// </summary>
    [Serializable]
    public class ServiceTemplate : TemplateWithEvaluatesAndTriggers
    {
        #region Serialized fields
        public string[] Items;
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="folderPath"></param>
        public ServiceTemplate (string folderPath) : base(folderPath)
        {
        }
        #endregion

        #region Property Accessors
        /// <summary>
        /// Gets the guid of the service.
        /// </summary>
        public string GetGuid()
        {
            // The guid is read from the template itself, not the instance, so it does not vary
            // with context.
            return GetTemplateValue<string>("guid");
        }
        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        public string GetName(Context context)
        {
            // Name, icon and description are instance values and can differ by context.
            return GetInstanceValue<string>("name", context);
        }
        /// <summary>
        /// Gets the icon displayed with the service.
        /// </summary>
        public string GetIcon(Context context)
        {
            return GetInstanceValue<string>("icon", context);
        }
        public string GetDescription(Context context)
        {
            return GetInstanceValue<string>("description", context);
        }
        #endregion
        #region Implementation of Validatable

        /// <summary>
        /// Left empty, so no fields are checked when the template is loaded.
        /// </summary>
        protected override void Validate()
        {
        }
        #endregion
    }
}
