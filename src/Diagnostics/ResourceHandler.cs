using Pritatro.RmConfigModeReadinessHelper.Properties;

namespace Pritatro.RmConfigModeReadinessHelper.Diagnostics
{
    internal abstract class ResourceHandler
    {
        /// <summary>
        /// Resolves in two steps: the enum name is looked up, and if its value is itself a resource
        /// key, that second value wins. A name with no entry gives null.
        /// </summary>
        public static string GetResource(GenericErrorCodes errorCode)
        {
            string key = errorCode.ToString();
            string resource = Resource.ResourceManager.GetString(key);
            string formatResource = resource == null ? null : Resource.ResourceManager.GetString(resource);
            if (!string.IsNullOrEmpty(formatResource))
            {
                resource = formatResource;
            }

            return resource;
        }
    }
}
