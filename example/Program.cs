/*
 * Command-line demo: the first argument picks between sending a recipe file's text and fetching
 * mixture tasks for a date range, and the returned string or a usage line is printed.
 */
using DraraRio.Domain.ServiceManagers;

IDraraRioServiceManager manager = new DraraRioServiceManager();
Console.WriteLine(args.FirstOrDefault() switch
{
    "send" => manager.SendMixtureRecipe(args[1], args[2], args[3], args[4], File.ReadAllText(args[5])),
    "tasks" => manager.GetMixtureTasks(args[1], args[2], args[3], DateTime.Parse(args[4]), DateTime.Parse(args[5])),
    _ => "usage: send TokenKey PartnerId ManageRationGroups UpdateNumberOfAnimals recipe.json | tasks TokenKey PartnerId ExternalRationId From To"
});
