namespace Skyless.Assets.Code.Skyless.Game.Services
{
    using global::Priderel.Core;
    using global::Priderel.Core.DataInterfaces;
    using global::Priderel.Core.Provider;
    using global::Skyless.Assets.Code.Skyless.Game.Config;
    using global::Skyless.Assets.Code.Skyless.Game.Data;
    using global::Skyless.Assets.Code.Skyless.UI.Controllers;
    using global::Skyless.Assets.Code.Skyless.Utilities;
    using global::Skyless.Assets.Code.Skyless.Utilities.Logging;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;

    /// <summary>
    /// Process prosepcts and bargans for the bazaar and hold.
    /// </summary>
    public class ProspectsAndBargainsService : IProspectsAndBargainsService
    {
        // Cache
        private List<Prospect> AvailableProspects;
        /// <summary>
        /// Rebuilt from the repositories by UpdateAvailableBargainAndProspects, leaving out entries
        /// the character already holds.
        /// </summary>
        private List<Prospect> AvailableSmugglingProspects;

        private List<Bargain> AvailableBargains;

        /// <summary>
        /// Ids of settings whose bargains expired while the character was elsewhere; an id is
        /// removed when the character docks there.
        /// </summary>
        private HashSet<int> SettingsWithBargins;

        // Injected
        private readonly ICharacterService _characterService;
        private readonly IProspectRepository _prospectRepository;
        private readonly IBargainRepository _bargainRepository;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ILogger _logger;
        private readonly IGameState _gameState;
        private readonly IConfiguration _config;

        // Reference of Controllers
        private HoldController _holdController;
        private BazaarController _bazaarController;

        // Private const
        private const int ADDED_DATE_TIME = 30;

        // To be set from config
        private int BARGAINS_TO_SELECT;
        /// <summary>
        /// Copied from config in Init, so a later config change only takes effect after another
        /// Init.
        /// </summary>
        private int PROSPECTS_TO_SELECT;
        private int SMUGGLING_PROSPECTS_TO_SELECT;

        /// <summary>
        /// Set by PlayerDocked and read by both reset checks; null until the first dock.
        /// </summary>
        private string currentBazaarTags;

        /// <summary>
        /// Makes InitController run once per Init.
        /// </summary>
        private bool _hasInitController;

        public ProspectsAndBargainsService(ICharacterService characterService, IProspectRepository prospectRepository, IBargainRepository bargainRepository, IWellKnownQualityProvider wellKnownQualityProvider, ILogger logger, IGameState gameState, IConfiguration config)
        {
            this._characterService = characterService;
            this._prospectRepository = prospectRepository;
            this._bargainRepository = bargainRepository;
            this._wellKnownQualityProvider = wellKnownQualityProvider;
            this._logger = logger;
            this._gameState = gameState;
            this._config = config;
        }

        /// <summary>
        /// Init the service.
        /// </summary>
        public void Init()
        {
            // Cleared so the next bazaar controller stored is initialised again.
            this._hasInitController = false;

            this.BARGAINS_TO_SELECT = this._config.MaxBargainsAvailableAtPort;
            this.PROSPECTS_TO_SELECT = this._config.MaxProspectsAvailableAtPort;
            this.SMUGGLING_PROSPECTS_TO_SELECT = this._config.MaxSmugglingProspectsAvailableAtPort;
            this.AvailableProspects = new List<Prospect>();
            this.AvailableSmugglingProspects = new List<Prospect>();
            this.AvailableBargains = new List<Bargain>();
            this.SettingsWithBargins = new HashSet<int>();
            // The collections above must exist before this call fills them, so PlayerDocked also
            // needs Init to have run first.
            this.UpdateAvailableBargainAndProspects();
        }

        /// <summary>
        /// Store the Hold Controller reference in service.
        /// </summary>
        /// <param name="holdController"> Hold Reference. </param>
        public void StoreHoldController(HoldController holdController)
        {
            this._holdController = holdController;
        }

        /// <summary>
        /// Store the Bazaar Controller reference in service.
        /// </summary>
        /// <param name="bazaarController"> Bazaar Reference. </param>
        public void StoreBazaarController(BazaarController bazaarController)
        {
            this._bazaarController = bazaarController;
            if (!this._hasInitController)
            {
                this._bazaarController.InitController();
                this._hasInitController = true;
            }
        }

        /// <summary>
        /// Run methods for a player docking in a setting.
        /// </summary>
        /// <param name="dockID"> To to check for bargains. </param>
        /// <param name="tags">  Bazaar setting tags. </param>
        public void PlayerDocked(int dockID, string tags)
        {
            // Docking here clears the flag saying this setting's bargains lapsed.
            if (this.SettingsWithBargins.Contains(dockID))
            {
                this.SettingsWithBargins.Remove(dockID);
            }

            this.UpdateAvailableBargainAndProspects();
            // Tags are stored before the reset checks, which read them to match bargains and
            // prospects.
            this.UpdateBazaarTags(tags);
            this.BargainResetCheck();
            this.ProspectResetCheck();
        }

        /// <summary>
        /// Find each prospect and bargain from the quality database that qualifies as a prospect or a bargain 
        /// based on the characters current qualities. Removes any prospect or bargain that is on the character afterwards.
        /// </summary>
        private void UpdateAvailableBargainAndProspects()
        {
            List<Prospect> allProspects = this._prospectRepository.GetAll().ToList();
            // Drops entries missing tags or name so the later Contains and ToLower calls never
            // meet null.
            allProspects = allProspects.Where(x => x.Tags != null && x.Name != null).ToList();

            // "Reuse" and "Smuggling" are substring tests on the tag string; the two lists split
            // the open prospects by the Smuggling tag.
            this.AvailableProspects = allProspects.Where(x => !x.Tags.Contains("Reuse") && x.OpenFor(this._characterService.CurrentCharacter) && !x.Tags.Contains("Smuggling")).ToList();
            this.AvailableSmugglingProspects = allProspects.Where(x => !x.Tags.Contains("Reuse") && x.OpenFor(this._characterService.CurrentCharacter) && x.Tags.Contains("Smuggling")).ToList();

            // Prospects the character already holds are not offered again.
            foreach (ProspectDataModel playerProspect in this._characterService.CurrentCharacter.PlayerProspects)
            {
                if (this.AvailableProspects.Contains(playerProspect.Prospect))
                {
                    this.AvailableProspects.Remove(playerProspect.Prospect);
                }

                if (this.AvailableSmugglingProspects.Contains(playerProspect.Prospect))
                {
                    this.AvailableSmugglingProspects.Remove(playerProspect.Prospect);
                }
            }

            List<Bargain> allBargains = this._bargainRepository.GetAll().ToList();
            // Bargains also need an Offer, since a purchase grants it.
            allBargains = allBargains.Where(x => x.Tags != null && x.Name != null && x.Offer != null).ToList();

            this.AvailableBargains = allBargains.Where(x => !x.Tags.Contains("Reuse") && x.OpenFor(this._characterService.CurrentCharacter)).ToList();

            foreach (BargainDataModel playerBargin in this._characterService.CurrentCharacter.PlayerBargains)
            {
                this.AvailableBargains.Remove(playerBargin.Bargain);
            }
        }

        /// <summary>
        /// Return the days until the game wll gives the player new prospects/bargains in the bazaar.
        /// </summary>
        /// <returns> The number of days. </returns>
        public int DaysUntilRefresh()
        {
            int days = 0;
            int qualityLevel = this._characterService.CurrentCharacter.GetEffectiveQualityLevel(this._wellKnownQualityProvider.Date());

            // Major docks count from prospects, other docks from bargains; both use the Date
            // quality as the clock.
            if (this._gameState.IsMajorDock)
            {
                List<ProspectDataModel> playerProspects = this._characterService.CurrentCharacter.PlayerProspects.Where(x => x.Setting == this._characterService.CurrentCharacter.Setting && !x.Accepted).ToList();

                if (playerProspects.Count > 0)
                {
                    // The earliest unaccepted prospect at this setting decides. Example: timers 42
                    // and 50 with the date at 35 give 7 days.
                    int dateTimer = playerProspects.Min(x => x.DateTimer);
                    days = dateTimer - qualityLevel;
                }
            }
            else
            {
                BargainDataModel playerBargain = this._characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Setting == this._characterService.CurrentCharacter.Setting);

                if (playerBargain != null)
                {
                    days = playerBargain.DateTimer - qualityLevel;
                }
            }

            // Never negative, and 0 when nothing relevant is held.
            return days > 0 ? days : 0;
        }

        /// <summary>
        /// Update the the current bazaar tags to be used for genrating new prospects/bargains.
        /// </summary>
        /// <param name="tags"> Bazaar setting tags. </param>
        private void UpdateBazaarTags(string tags)
        {
            this.currentBazaarTags = tags;
        }

        /// <summary>
        /// Check if the character needs new bargains if every bargain that qualifies as a bargain for the character has expired.
        /// Then add new bargains to fill others qualities on the character if there is items to replace the old bargains.
        /// </summary>
        private void BargainResetCheck()
        {
            List<Bargain> bargainsToAdd = new List<Bargain>();
            int qualityLevel = this._characterService.CurrentCharacter.GetEffectiveQualityLevel(this._wellKnownQualityProvider.Date());

            // A copy, so expired bargains can be removed from the character while looping.
            List<BargainDataModel> playerBargains = this._characterService.CurrentCharacter.PlayerBargains.ToList();

            if (playerBargains.Count > 0)
            {
                foreach (BargainDataModel playerBargain in playerBargains)
                {
                    if (qualityLevel >= playerBargain.DateTimer)
                    {
                        // Only other settings are flagged; the current one is restocked below.
                        if (!this.SettingsWithBargins.Contains(playerBargain.Setting.Id) && playerBargain.Setting != this._characterService.CurrentCharacter.Setting)
                        {
                            this.SettingsWithBargins.Add(playerBargain.Setting.Id);
                        }

                        this._characterService.CurrentCharacter.PlayerBargains.Remove(playerBargain);
                    }
                }

                this.UpdateAvailableBargainAndProspects();

                // A bargain still running here means no new ones are drawn.
                if (this._characterService.CurrentCharacter.PlayerBargains.Any(x => x.Setting == this._characterService.CurrentCharacter.Setting))
                {
                    return;
                }
            }

            // Also reached when the character held no bargains at all.
            string[] tags = GetTags(this.currentBazaarTags);

            List<Bargain> bargainsToSelectFromPossibilities = new List<Bargain>();
            List<Bargain> bargainsForCurrentSetting = new List<Bargain>();

            foreach (Bargain possibleBargains in this.AvailableBargains)
            {
                if (possibleBargains.Name != null)
                {
                    bool settingOpenForBargain = true;

                    if (possibleBargains.Tags != null)
                    {
                        // Whole-tag match against the comma list, lower-cased on both sides.
                        settingOpenForBargain = tags.Contains(possibleBargains.Tags.ToLower());
                    }

                    if (settingOpenForBargain)
                    {
                        // "[ALWAYS]" bargains take slots first, in list order; the rest are drawn
                        // at random without repeats.
                        if (possibleBargains.Name.Contains("[ALWAYS]"))
                        {
                            bargainsForCurrentSetting.Add(possibleBargains);
                        }
                        else
                        {
                            bargainsToSelectFromPossibilities.Add(possibleBargains);
                        }
                    }
                }
            }

            int n = 0;

            // Pick x bargains.
            for (int i = 0; i < this.BARGAINS_TO_SELECT; i++)
            {
                // Fills at most BARGAINS_TO_SELECT slots, and fewer when both pools run dry.
                if (bargainsForCurrentSetting.Count > 0)
                {
                    bargainsToAdd.Add(bargainsForCurrentSetting[0]);
                    bargainsForCurrentSetting.RemoveAt(0);
                }
                else if (bargainsToSelectFromPossibilities.Count > 0)
                {
                    // The upper bound is exclusive, so n is always a valid index.
                    n = UnityEngine.Random.Range(0, bargainsToSelectFromPossibilities.Count);
                    bargainsToAdd.Add(bargainsToSelectFromPossibilities[n]);
                    bargainsToSelectFromPossibilities.RemoveAt(n);
                }
            }

            // Each new bargain expires ADDED_DATE_TIME (30) date levels after today, belongs to
            // the current setting and starts with full stock.
            foreach (Bargain bargain in bargainsToAdd)
            {
                // Else add
                BargainDataModel newBargain = new BargainDataModel(bargain.Id, bargain, qualityLevel + ProspectsAndBargainsService.ADDED_DATE_TIME, this._characterService.CurrentCharacter.Setting, bargain.Stock);
                this._characterService.CurrentCharacter.PlayerBargains.Add(newBargain);
            }

            // Refresh so the newly held bargains leave the available cache.
            this.UpdateAvailableBargainAndProspects();
        }

        /// Check if the character needs new prospects if every prospect that qualifies as a prospect for the character has expired. 
        /// Then add new prospect to fill others qualities on the character if there is items to replace the old prospects.
        private void ProspectResetCheck()
        {
            // Candidates are unaccepted prospects and accepted ones with no demand left; an
            // accepted prospect with demand left is never removed here.
            List<ProspectDataModel> playerProspectsToRemove = this._characterService.CurrentCharacter.PlayerProspects.Where(x => !x.Accepted || (x.Accepted && x.DemandLeft == 0)).ToList();
            int currentDate = this._characterService.CurrentCharacter.GetEffectiveQualityLevel(this._wellKnownQualityProvider.Date());

            if (playerProspectsToRemove.Count > 0)
            {
                foreach (ProspectDataModel playerProspectToRemove in playerProspectsToRemove)
                {
                    // Unaccepted prospects go once expired; prospects with no demand left go at
                    // once.
                    if (currentDate >= playerProspectToRemove.DateTimer || playerProspectToRemove.DemandLeft == 0)
                    {
                        this._characterService.CurrentCharacter.PlayerProspects.Remove(playerProspectToRemove);
                    }
                }

                this.UpdateAvailableBargainAndProspects();
            }

            string[] tags = GetTags(this.currentBazaarTags);
            List<Prospect> prospectsToAdd = new List<Prospect>();

            if (!this._gameState.IsMajorDock)
            {
                // Free slots are the limit minus live smuggling prospects at this setting.
                // Example: a limit of 3 with 1 live gives 2; a count at or over the limit gives no
                // passes.
                int amountOfHoldProspects = this.SMUGGLING_PROSPECTS_TO_SELECT - this._characterService.CurrentCharacter.PlayerProspects.Count(x => x.Setting == this._characterService.CurrentCharacter.Setting && x.DateTimer > currentDate && x.SmugglingProspect);

                List<Prospect> prospectsToSelectFromPossibilities = this.AvailableSmugglingProspects.Where(x => tags.Contains(x.Tags.ToLower())).Where(x => !x.Name.Contains("[ALWAYS]")).ToList();
                // Unlike bargains, "[ALWAYS]" prospects are also picked at random, though still
                // before the others.
                List<Prospect> prospectsForCurrentSetting = this.AvailableSmugglingProspects.Where(x => tags.Contains(x.Tags.ToLower())).Where(x => x.Name.Contains("[ALWAYS]")).ToList();

                int n = 0;

                for (int i = 0; i < amountOfHoldProspects; i++)
                {
                    if (prospectsForCurrentSetting.Count > 0)
                    {
                        n = UnityEngine.Random.Range(0, prospectsForCurrentSetting.Count);
                        prospectsToAdd.Add(prospectsForCurrentSetting[n]);
                        prospectsForCurrentSetting.RemoveAt(n);
                    }
                    else if (prospectsToSelectFromPossibilities.Count > 0)
                    {
                        n = UnityEngine.Random.Range(0, prospectsToSelectFromPossibilities.Count);
                        prospectsToAdd.Add(prospectsToSelectFromPossibilities[n]);
                        prospectsToSelectFromPossibilities.RemoveAt(n);
                    }
                }

                // Added as smuggling prospects, unaccepted, with full demand and a 30-level
                // expiry.
                foreach (Prospect prospect in prospectsToAdd)
                {
                    // Else add the new prospect.
                    ProspectDataModel newHoldProspect = new ProspectDataModel(prospect.Id, prospect, currentDate + ProspectsAndBargainsService.ADDED_DATE_TIME, this._characterService.CurrentCharacter.Setting, false, prospect.Demand, true);
                    this._characterService.CurrentCharacter.PlayerProspects.Add(newHoldProspect);
                }
            }
            else
            {
                // Same slot arithmetic, applied to ordinary bazaar prospects.
                int amountOfBazaarProspects = this.PROSPECTS_TO_SELECT - this._characterService.CurrentCharacter.PlayerProspects.Count(x => x.Setting == this._characterService.CurrentCharacter.Setting && x.DateTimer > currentDate && !x.SmugglingProspect);

                // AvailableProspects already excludes the Smuggling tag; this also excludes
                // "Smuggling" in the name.
                List<Prospect> prospectsToSelectFromPossibilities = this.AvailableProspects.Where(x => tags.Contains(x.Tags.ToLower())).Where(x => !x.Name.Contains("[ALWAYS]") && !x.Name.Contains("Smuggling")).ToList();
                List<Prospect> prospectsForCurrentSetting = this.AvailableProspects.Where(x => tags.Contains(x.Tags.ToLower())).Where(x => x.Name.Contains("[ALWAYS]") && !x.Name.Contains("Smuggling")).ToList();

                int n = 0;

                for (int i = 0; i < amountOfBazaarProspects; i++)
                {
                    if (prospectsForCurrentSetting.Count > 0)
                    {
                        n = UnityEngine.Random.Range(0, prospectsForCurrentSetting.Count);
                        prospectsToAdd.Add(prospectsForCurrentSetting[n]);
                        prospectsForCurrentSetting.RemoveAt(n);
                    }
                    else if (prospectsToSelectFromPossibilities.Count > 0)
                    {
                        n = UnityEngine.Random.Range(0, prospectsToSelectFromPossibilities.Count);
                        prospectsToAdd.Add(prospectsToSelectFromPossibilities[n]);
                        prospectsToSelectFromPossibilities.RemoveAt(n);
                    }
                }

                foreach (Prospect prospect in prospectsToAdd)
                {
                    // Else add the new prospect.
                    ProspectDataModel newBazaarProspect = new ProspectDataModel(prospect.Id, prospect, currentDate + ProspectsAndBargainsService.ADDED_DATE_TIME, this._characterService.CurrentCharacter.Setting, false, prospect.Demand, false);
                    this._characterService.CurrentCharacter.PlayerProspects.Add(newBazaarProspect);
                }
            }

            // Refresh so the newly held prospects leave the available cache.
            this.UpdateAvailableBargainAndProspects();
        }

        /// <summary>
        /// Return a list of the bargains at the setting.
        /// </summary>
        /// <returns> List of available bargains. </returns>
        public List<Bargain> ReturnPortBargains()
        {
            // Only the current setting's bargains that still have stock.
            return this._characterService.CurrentCharacter.PlayerBargains.Where(x => x.Setting == this._characterService.CurrentCharacter.Setting && x.StockLeft > 0).Select(y => y.Bargain).ToList();
        }

        /// <summary>
        /// Return a bargain using an ID.
        /// </summary>
        /// <param name="id"> Bargain ID. </param>
        /// <returns> The bargain action. </returns>
        public Bargain ReturnBargain(int id)
        {
            // First match by bargain id; null, with a warning, when the character holds none.
            BargainDataModel newBargain = this._characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == id);
            if (newBargain == null)
            {
                this._logger.LogWarning("Player bargain not found (" + id + ")");
                return null;
            }

            return newBargain.Bargain;
        }

        /// <summary>
        /// Returns the count of the left over stock of a bargain.
        /// </summary>
        /// <param name="id"> Bargain ID. </param>
        /// <returns> Stock left.</returns>
        public int ReturnBargainStock(int id)
        {
            BargainDataModel newBargain = this._characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == id);
            if (newBargain == null)
            {
                return 0;
            }

            return newBargain.StockLeft;
        }

        /// <summary>
        /// Update the amount of stock left for a bargain.
        /// </summary>
        /// <param name="bargainId"> Bargain to update. </param>
        /// <param name="bought"> Stock bought. </param>
        public void AdjustBargainStock(int bargainId, int bought)
        {
            // An unknown id changes nothing.
            if (this._characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == bargainId) != null)
            {
                int holder = this._characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == bargainId).StockLeft;
                this._characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == bargainId).StockLeft = holder - bought;
            }
        }

        /// <summary>
        /// Update the amount of demand left for a prospect.
        /// </summary>
        /// <param name="prospectId"> Prospects to update. </param>
        /// <param name="sold"> Items sold. </param>
        public void AdjustProspectDemand(int prospectId, int sold)
        {
            // An unknown id changes nothing; with duplicate ids only the first match is changed.
            ProspectDataModel prospectToSell = this._characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == prospectId);
            if (prospectToSell != null)
            {
                int holder = prospectToSell.DemandLeft;
                prospectToSell.DemandLeft = holder - sold;
            }
        }

        /// <summary>
        /// Return a prospect using it's ID.
        /// </summary>
        /// <param name="id"> Prospect ID. </param>
        /// <returns> The Prospect. </returns>
        public Prospect ReturnProspect(int id)
        {
            ProspectDataModel newProspect = this._characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == id);
            if (newProspect == null)
            {
                this._logger.LogWarning("Player prospect not found (" + id + ")");
                return null;
            }

            return newProspect.Prospect;
        }

        /// <summary>
        /// Return the amount of left over demand on a prospect.
        /// </summary>
        /// <param name="id"> Prospect ID. </param>
        /// <returns> Demand left. </returns>
        public int ReturnProspectDemand(int id)
        {
            ProspectDataModel newProspect = this._characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == id);
            if (newProspect == null)
            {
                return 0;
            }

            return newProspect.DemandLeft;
        }

        /// <summary>
        /// Apply the changes to the current player after a strikes a bargain.
        /// </summary>
        /// <param name="id"> Bargain ID. </param>
        /// <param name="stockBought"> Amount of items purchased. </param>
        public void ProcessBargainPurchase(int id, int stockBought)
        {
            // The id must belong to a held bargain, since a null result is dereferenced below.
            // Stock is reduced before the offer is granted, by the same amount.
            Bargain bargin = this.ReturnBargain(id);
            this.AdjustBargainStock(id, stockBought);
            this._characterService.CurrentCharacter.AcquireQuality(bargin.Offer, stockBought);
        }

        /// <summary>
        /// Player chooses to abandon prospect from the UI.
        /// </summary>
        /// <param name="prospect"> Prospect to remove. </param>
        public void AbandonProspect(Prospect prospect)
        {
            ProspectDataModel playerProspect = this._characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect == prospect);

            if (playerProspect != null)
            {
                // Every affected quality is zeroed before the prospect is dropped. The available
                // cache is not refreshed here, so the prospect is not offered again until the next
                // update.
                foreach (var quality in playerProspect.Prospect.QualitiesAffected)
                {
                    this._characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(quality.AssociatedQuality, 0);
                }
                this._characterService.CurrentCharacter.PlayerProspects.Remove(playerProspect);
            }

            // Redraws even when the prospect was not held.
            this.RedrawBazaarAndHoldIfOpen();
        }

        /// <summary>
        /// Remove a players prospect if they purchase it.
        /// </summary>
        /// <param name="prospect"> Prospect to remove. </param>
        public void RemoveProspect(Prospect prospect)
        {
            ProspectDataModel playerProspect = this._characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect == prospect);

            if (playerProspect != null)
            {
                this._characterService.CurrentCharacter.PlayerProspects.Remove(playerProspect);
            }

            // Refresh so the removed prospect can be offered again if it is still open to the
            // character.
            this.UpdateAvailableBargainAndProspects();
            this.RedrawBazaarAndHoldIfOpen();
        }

        /// <summary>
        /// Checks if any menus are open and redraw them if they are.
        /// </summary>
        public void RedrawBazaarAndHoldIfOpen()
        {
            // Controllers are null until stored, so each redraw is skipped until then.
            if (this._holdController != null)
            {
                this._holdController.RedrawHoldIfOpen();
            }

            if (this._bazaarController != null)
            {
                this._bazaarController.RedrawBazaarIfOpen();
            }
        }

        /// <summary>
        /// Check if the hold controller is to re-draw.
        /// </summary>
        public void RedrawHoldIfOpen()
        {
            if (this._holdController != null)
            {
                this._holdController.RedrawHoldIfOpen();
            }
        }

        /// <summary>
        /// Convert setting tags from a string to a string array.
        /// </summary>
        /// <param name="tagString"> Bazaar tags in string form. </param>
        /// <returns> Converted bazaar tags.</returns>
        private static string[] GetTags(string tagString)
        {
            Regex.Replace(tagString, @"\s+", string.Empty);
            // Spaces are removed, the text is lower-cased and split on commas. Example: "Port,
            // Market" gives ["port", "market"]. Needs a non-null string, so PlayerDocked must have
            // set the tags first.
            tagString = tagString.Replace(" ", string.Empty);
            return tagString.ToLower().Split(',');
        }

        /// <summary>
        /// Check if a port needs a bargain.
        /// </summary>
        /// <param name="settingID"> Port ID to check. </param>
        /// <returns> If the port needs bargins or not. </returns>
        public bool DoesSettingHaveBargin(int settingID)
        {
            // True for settings whose bargains lapsed while the character was away, until the
            // character docks there.
            return this.SettingsWithBargins.Contains(settingID);
        }
    }
}
