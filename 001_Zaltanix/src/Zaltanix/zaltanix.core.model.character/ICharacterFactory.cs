namespace zaltanix.core.model.character
{
    public interface ICharacterFactory<TCharacter, TStatic, TDynamic>
    {
        /// <summary>
        /// Builds a TCharacter from a template and its data.
        /// </summary>
        TCharacter Create(TStatic template, TDynamic data);
    }
}
