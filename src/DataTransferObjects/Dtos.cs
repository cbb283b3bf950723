/*
 * Plain data shapes for exchanging feeding data with an external service. A ration holds its
 * ingredients and the animal groups it feeds. A mix task holds the items loaded into the mixer and
 * the unloads handed out to feed sections. SendRationDto wraps a ration with the TokenKey and
 * PartnerId values. GetMixtureAmountsDto holds those same values with a date range and a feedstuff
 * id, as a query. None of the types has logic or validation, so every value is whatever the
 * serializer or caller assigns.
 */
using System;
using System.Collections.Generic;

namespace DraraRio.Domain.DataTransferObjects
{

    public class AnimalGroupDto
    {
        public string ExternalAnimalGroupId { get; set; }
        public string GroupName { get; set; }
        public int NumberOfAnimals { get; set; }
        public int MixtureAmount { get; set; }
        public int FeedsectionType { get; set; }
    }

    public class IngridientsDto
    {
        public decimal AmountPerRation { get; set; }
        public string FeedstuffName { get; set; }
        public string ExternalFeedStuffId { get; set; }
        public decimal DryMatterContent { get; set; }
        public decimal Price { get; set; }
        public int MixtureOrder { get; set; }
    }

    public class MixtrureRationDto
    {
        public string RationName { get; set; }
        public string ExternalRationId { get; set; }
        /// <summary>
        /// Neither list has an initializer, so either stays null when the JSON omits it.
        /// </summary>
        public List<IngridientsDto> ExternalIngredients { get; set; }
        public List<AnimalGroupDto> ExternalAnimalGroups { get; set; }
    }

    public class MixtureTasksDto
    {
        public string Id { get; set; }
        public int LoadedSum { get; set; }
        public DateTime Date { get; set; }
        public string ExternalFeedplanID { get; set; }
        public List<ExternalMixItem> MixItems { get; set; }
        public List<ExternalMixUnload> MixItemUnloads { get; set; }
    }

    public class ExternalMixItem
    {
        public string Id { get; set; }
        public DateTime Date { get; set; }
        public int MixItemOrder { get; set; }
        /// <summary>
        /// Typed int here but string on ExternalMixUnload, so matching items to unloads by task id
        /// needs a conversion.
        /// </summary>
        public int ExternalMixTaskId { get; set; }
        /// <summary>
        /// Quantity is text while PlannedQuantity and DryMatter are integers.
        /// </summary>
        public string Quantity { get; set; }
        public int PercentageOfLoad { get; set; }
        public string ExternalFeedStuffID { get; set; }
        public int PlannedQuantity { get; set; }
        public int DryMatter { get; set; }
    }

    public class ExternalMixUnload
    {
        public string Id { get; set; }
        public DateTime Date { get; set; }
        public string ExternalMixTaskId { get; set; }
        public int Quantity { get; set; }
        public int LeftOverQuantity { get; set; }
        public int NoOfAnimals { get; set; }
        public string FeedSectionName { get; set; }
        public string ExternalFeedSectionId { get; set; }

    }

    public class SendRationDto
    {
        /// <summary>
        /// The credentials travel in the body here, while DraraRioServiceManager sends them as
        /// request headers.
        /// </summary>
        public string TokenKey { get; set; }
        public string PartnerId { get; set; }
        public MixtrureRationDto Ration { get; set; }
    }

    public class GetMixtureAmountsDto
    {
        public string TokenKey { get; set; }
        public string PartnerId { get; set; }
        public string MixtureFormattedFeedStuffId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
