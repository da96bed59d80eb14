/*
 * Answers display-text and membership questions about Category values. Each predicate builds a
 * fixed array on every call and checks whether the category is in it, so lookup time grows with
 * the list length. The lists overlap freely; for example, Ship is a thing, a StoryNexus category,
 * namable, expanded-inventory and exclusive. Every display-name method falls back to the enum
 * member name.
 */
using System;
using Priderel.Interfaces.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Priderel.Core.ExtensionMethods.EnumExtensionMethods
{
   public static class CategoryExtensionMethods
   {
      public static string AsString(this Category category)
      {
         // Enum.GetName yields the member name, or null for an integer value that matches no
         // declared member.
         return Enum.GetName(category.GetType(), category);
      }

      /// <summary>
      /// Renames happen only when the world's SpecificSite is BlackCrown, and only for three
      /// categories. For example, Story becomes "Performance" there and stays "Story" on any other
      /// site. The world argument is dereferenced at once, so null throws.
      /// </summary>
      public static string DisplayName(this Category category, World world)
      {
         if (world.SpecificSite == SpecificSite.BlackCrown)
         {
            if (category == Category.Story)
            {
               return "Performance";
            }

            if (category == Category.Accomplishment)
            {
               return "Personal";
            }
            if (category == Category.Circumstance)
            {
               return "Triangulation";
            }
         }

         return Enum.GetName(category.GetType(), category);
      }

      /// <summary>
      /// No value here also appears in the IsForThing list, so at most one of the two returns true.
      /// A category listed in neither returns false from both.
      /// </summary>
      public static bool IsForStatus(this Category category)
      {
         return new[]
         {
            Category.Accomplishment,
            Category.Acquaintance,
            Category.Ambition,
            Category.Avatar,
            Category.BasicAbility,
            Category.Circumstance,
            Category.Contacts,
            Category.Dreams,
            Category.MajorLateral,
            Category.Menace,
            Category.MinorLateral,
            Category.Objective,
            Category.Profession,
            Category.Progress,
            Category.Quest,
            Category.Quirk,
            Category.Reputation,
            Category.Route,
            Category.Seasonal,
            Category.SidebarAbility,
            Category.SpecificAbility,
            Category.Story,
            Category.Venture,
            Category.Timer
         }.Contains(category);
      }

      public static bool IsForThing(this Category category)
      {
         return new[]
         {
            Category.Academic,
            Category.Advantage,
            Category.Affiliation,
            Category.Boots,
            Category.Cartography,
            Category.Clothing,
            Category.Club,
            Category.Companion,
            Category.ConstantCompanion,
            Category.Contraband,
            Category.Curiosity,
            Category.Currency,
            Category.Destiny,
            Category.Document,
            Category.Elder,
            Category.Gloves,
            Category.Goods,
            Category.Hat,
            Category.HomeComfort,
            Category.Infernal,
            Category.Influence,
            Category.Intrigue,
            Category.Key,
            Category.Knowledge,
            Category.Legal,
            Category.Literature,
            Category.Lodgings,
            Category.Luminosity,
            Category.Mysteries,
            Category.Nostalgia,
            Category.RagTrade,
            Category.Ratness,
            Category.Rubbery,
            Category.Rumour,
            Category.Ship,
            Category.Transportation,
            Category.Weapon,
            Category.WildWords,
            Category.Wines
         }.Contains(category);
      }

      /// <summary>
      /// The result is sorted by member-name text, not by numeric value, so Academic comes before
      /// Accomplishment whatever their enum numbers. A new list is built on each call.
      /// </summary>
      public static List<Category> AllCategories()
      {
         return Enum.GetValues(typeof(Category))
            .OfType<Category>()
            .OrderBy(x => x.ToString())
            .ToList();
      }

      /// <summary>
      /// The first twelve entries come from the status list and the rest from the thing list, so
      /// this set spans both groups.
      /// </summary>
      public static bool IsOnStoryNexus(this Category category)
      {
        return new[]
        {
          Category.Accomplishment,
          Category.Avatar,
          Category.BasicAbility,
          Category.Circumstance,
          Category.MajorLateral,
          Category.Menace,
          Category.MinorLateral,
          Category.Objective,
          Category.Progress,
          Category.Quest,
          Category.SidebarAbility,
          Category.Story,
          Category.Companion,
          Category.Curiosity,
          Category.Currency,
          Category.Destiny,
          Category.Goods,
          Category.Ship
        }.Contains(category);
      }

      /// <summary>
      /// These four are the categories for which IsNamable returns true.
      /// </summary>
      public static bool IsNamable(this Category category)
      {
        return new[]
        {
            Category.Companion,
            Category.ConstantCompanion,
            Category.Ship,
            Category.Affiliation
         }.Contains(category);
      }

      /// <summary>
      /// The list is negated, so every category returns true except these four, including
      /// categories that are in neither the status nor the thing list.
      /// </summary>
      public static bool ShouldDisplayLevel(this Category category)
      {
         return !new[]
               {
                  Category.Accomplishment,
                  Category.MinorLateral,
                  Category.Circumstance,
                  Category.Quest
               }.Contains(category);
      }

      /// <summary>
      /// This list shares no value with ForStandardInventory. Companion goes to the standard list,
      /// while ConstantCompanion goes here.
      /// </summary>
      public static bool ForExpandedInventory(this Category c)
      {
         return new[]
         {
            Category.Ship,
            Category.ConstantCompanion, 
            Category.Club,
            Category.Affiliation,
            Category.Transportation,
            Category.HomeComfort,
         }.Contains(c);
      }
      
      public static bool ForStandardInventory(this Category c)
      {
         return new[]
         {
            Category.Weapon, Category.Hat, Category.Clothing, Category.Gloves, Category.Boots, Category.Companion
         }.Contains(c);
      }

      /// <summary>
      /// Ship, ConstantCompanion and Club are also expanded-inventory categories. Destiny is in
      /// neither inventory list.
      /// </summary>
      public static bool IsExclusive(this Category c)
      {
         return new[]
         {
            Category.Ship, 
            Category.ConstantCompanion, 
            Category.Club, 
            Category.Destiny
         }.Contains(c);
      }

      /// <summary>
      /// This takes no world argument, so the BlackCrown renames never apply here. Only these two
      /// categories get custom text.
      /// </summary>
      public static string DisplayNameFL(this Category category)
      {
         if (category == Category.ConstantCompanion)
            return "Spouse";
         if (category == Category.HomeComfort)
            return "Home Comfort";
         return Enum.GetName(category.GetType(), category);
      }
   }
}
