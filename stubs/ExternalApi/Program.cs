// Stand-in for the remote feed-planning API that DraraRioServiceManager calls: rations are kept in memory, and only the two actions the library calls are served.
using DraraRio.Domain.DataTransferObjects;
using System.Collections.Concurrent;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
var rations = new ConcurrentDictionary<(string PartnerId, string ExternalRationId), (MixtrureRationDto Ration, DateTime Date)>();

app.Use(async (context, next) =>
{
    if (string.IsNullOrWhiteSpace(context.Request.Headers["TokenKey"]) || string.IsNullOrWhiteSpace(context.Request.Headers["PartnerId"]))
    {
        context.Response.StatusCode = 401;
        await context.Response.WriteAsync("TokenKey and PartnerId headers are required.\n");
        return;
    }
    await next();
});

app.MapPost("/api/External/CreateAndUpdateRationAsync", (HttpRequest request, MixtrureRationDto sent) =>
{
    if (string.IsNullOrWhiteSpace(sent.ExternalRationId) || string.IsNullOrWhiteSpace(sent.RationName))
        return Results.Text("ExternalRationId and RationName are required.\n", statusCode: 400);
    var key = (request.Headers["PartnerId"].ToString(), sent.ExternalRationId);
    var old = rations.TryGetValue(key, out var kept) ? kept.Ration.ExternalAnimalGroups ?? [] : [];
    var groups = IsTrue(request, "ManageRationGroups") ? sent.ExternalAnimalGroups ?? [] : old;
    var numbers = IsTrue(request, "UpdateNumberOfAnimals") ? sent.ExternalAnimalGroups ?? [] : old;
    foreach (var group in groups)
        group.NumberOfAnimals = numbers.FirstOrDefault(g => g.ExternalAnimalGroupId == group.ExternalAnimalGroupId)?.NumberOfAnimals ?? group.NumberOfAnimals;
    sent.ExternalAnimalGroups = groups;
    rations[key] = (sent, DateTime.Today);
    return Results.Ok();
});

app.MapGet("/api/External/GetMixtasksAsync", (HttpRequest request, DateTime From, DateTime To, string ExternalRationId) =>
    rations.Where(r => r.Key.PartnerId == request.Headers["PartnerId"] && r.Value.Date >= From && r.Value.Date <= To
            && (string.IsNullOrEmpty(ExternalRationId) || r.Key.ExternalRationId == ExternalRationId))
        .Select(r => Plan(r.Value.Ration, r.Value.Date)));

app.Run();

static bool IsTrue(HttpRequest request, string header) =>
    string.Equals(request.Headers[header], "true", StringComparison.OrdinalIgnoreCase);

static MixtureTasksDto Plan(MixtrureRationDto ration, DateTime date)
{
    var id = ration.ExternalRationId + "-" + date.ToString("yyyyMMdd");
    var groups = ration.ExternalAnimalGroups ?? [];
    var ingredients = ration.ExternalIngredients ?? [];
    var loadedSum = groups.Sum(g => g.MixtureAmount);
    var amountSum = ingredients.Sum(i => i.AmountPerRation);
    return new MixtureTasksDto
    {
        Id = id,
        Date = date,
        ExternalFeedplanID = ration.ExternalRationId,
        LoadedSum = loadedSum,
        MixItems = ingredients.OrderBy(i => i.MixtureOrder).Select(i =>
        {
            var share = amountSum == 0 ? 0 : i.AmountPerRation / amountSum;
            var planned = (int)Math.Round(share * loadedSum);
            return new ExternalMixItem
            {
                PlannedQuantity = planned,
                Quantity = planned.ToString(),
                PercentageOfLoad = (int)Math.Round(share * 100),
                DryMatter = (int)Math.Round(i.DryMatterContent),
                ExternalFeedStuffID = i.ExternalFeedStuffId
            };
        }).ToList(),
        MixItemUnloads = groups.Select(g => new ExternalMixUnload
        {
            Quantity = g.MixtureAmount,
            NoOfAnimals = g.NumberOfAnimals,
            FeedSectionName = g.GroupName,
            ExternalFeedSectionId = g.ExternalAnimalGroupId
        }).ToList()
    };
}
