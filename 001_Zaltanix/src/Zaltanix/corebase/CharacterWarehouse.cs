/*
 * Links each character to the character named by its template's evolution_target, which is
 * searched for in this same warehouse.
 */
using System;
using zaltanix.core.model.character;

namespace zaltanix.corebase
{
    public class CharacterWarehouse : DataWarehouse<Character>
    {
        protected override bool ResolveReferences(Character model)
        {
            bool value = true;
            String refKey;

            refKey = model.Template.evolution_target;
            if (!string.IsNullOrEmpty(refKey))
            {
                Character reference = Find(model.Template.evolution_target);
                // A missing target makes the result false, and EvolutionTarget is then set to
                // null.
                if (reference == null)
                {
                    value = false;
                }

                model.EvolutionTarget = reference;
            }

            return value;
        }
    }
}
