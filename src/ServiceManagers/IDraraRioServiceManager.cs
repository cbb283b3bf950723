/*
 * Declares a COM-visible contract of two calls that return strings: one fetches mixture tasks for
 * an id and a date range, and one sends a ration recipe given as text along with its header flags.
 */
using System;
using System.Runtime.InteropServices;

namespace DraraRio.Domain.ServiceManagers
{
    [ComVisible(true)]
    public interface IDraraRioServiceManager
    {
        string GetMixtureTasks(string TokenKey, string PartnerId, string MixtureFormattedFeedStuffId, DateTime FromDate, DateTime TomDate);

        string SendMixtureRecipe(string TokenKey, string PartnerId, string ManageRationGroups, string UpdateNumberOfAnimals, string MixtureRationRecipe);
    }
}
