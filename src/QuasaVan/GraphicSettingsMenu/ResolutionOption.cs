/*
 * Declares a resolution menu option; all four of its methods have empty bodies, so applying it
 * changes nothing.
 */
using UnityEngine;

namespace QuasaVan.GraphicSettingsMenu
{
    public class ResolutionOption : Option
    {

        void Initialize()
        {
        }

        public override void Apply()
        {
        }

        void GenerateResolutionSubOptions()
        {
        }

        public void SetCurrentsuboptionByValue(Vector2 v)
        {
        }
    }


}
