/*
 * Builds display names for basic coffee recipes from a recipe type, a volume and either a vessel
 * type or a ground-coffee amount with dilution. Both CreateName overloads turn the recipe type
 * into a strength word through GetRecipeTypeDescriptor. They write the volume with its decimal
 * separator, dot or comma, replaced by an underscore, followed by the current volume unit text
 * from UnitManager. The parts are joined by single spaces.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Units;

namespace Tone.UI.MAUI.Services.Basic
{
    public class BasicCoffeeRecipeNameCreator
    {
        public static string CreateName(RecipeTypes recipeType, VesselTypes vesselType, double volume)
        {
            var recipeTypeDescriptor = GetRecipeTypeDescriptor(recipeType);
            var vesselTypeDescriptor = GetVesselTypeDescriptor(vesselType);
            // volume.ToString() follows the current culture, so both '.' and ',' are replaced to
            // give the same name either way; e.g. 250.5 becomes "250_5" plus the unit text. The
            // comma pass runs after the unit is appended, so it also applies to the unit text.
            string volumeDescriptor = volume.ToString().Replace(".", "_") + UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            volumeDescriptor = volumeDescriptor.ToString().Replace(",", "_");

            return $"{recipeTypeDescriptor} {vesselTypeDescriptor} {volumeDescriptor}";
        }

        public static string CreateName(RecipeTypes recipeType, double volume, double groundCoffee, double dilutionVolumeInPercent)
        {
            var recipeTypeDescriptor = GetRecipeTypeDescriptor(recipeType);
            string volumeDescriptor = volume.ToString().Replace(".", "_") + UnitConverter.ToString(UnitManager.Instance.VolumeUnit);
            volumeDescriptor = volumeDescriptor.ToString().Replace(",", "_");
            // Ground coffee keeps its separator as ToString writes it, e.g. 15.5 gives "15.5g"
            // under a dot culture.
            string groundCoffeeDescriptor = $"{groundCoffee}g";
            string dilutionDescriptor = GetDilutionInfo(dilutionVolumeInPercent);
            // A dilution under 0.5 yields an empty string, so the name then has three parts
            // instead of four.
            if(dilutionDescriptor == string.Empty)
            {
                return $"{recipeTypeDescriptor} {volumeDescriptor} {groundCoffeeDescriptor}";
            } else
            {
                return $"{recipeTypeDescriptor} {volumeDescriptor} {groundCoffeeDescriptor} {dilutionDescriptor}";
            }            
        }

        private static string GetRecipeTypeDescriptor(RecipeTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeTypes.coffeeMildBasic:
                    return "mild";
                case RecipeTypes.coffeeMediumBasic:
                    return "medium";
                case RecipeTypes.coffeeBoldBasic:
                    return "bold";
                case RecipeTypes.coffeeXtraBoldBasic:
                    return "xtrabold";
                default:
                    // Any type outside the four basic coffee types, such as a tea type, throws.
                    throw new NotImplementedException();
            }
        }

        private static string GetVesselTypeDescriptor(VesselTypes vessel)
        {
            switch (vessel)
            {
                case VesselTypes.flat:
                    return "flat";
                case VesselTypes.v:
                    return "v";
            }
            // Vessel types other than flat and v throw.
            throw new NotImplementedException();
        }

        private static string GetDilutionInfo(double dilutionVolumeInPercent)
        {
            if(dilutionVolumeInPercent < 0.5)
            {
                return string.Empty;
            } else
            {
                // Rounds half away from zero: 0.5 gives "1%", 2.5 gives "3%", 2.4 gives "2%".
                var rounded = System.Math.Round(dilutionVolumeInPercent, MidpointRounding.AwayFromZero);
                return $"{rounded}%";
            }
        }
    }
}
