/*
 * Declares one method that tells an implementer which named property changed.
 */
namespace velsaVex.Clients.Util
{
    public interface IPropertyNotifierBase
    {
        void NotifyOfPropertyChange(string property);
    }
}
