/*
 * Abstract base that implements the untyped IConverter members by forwarding to typed abstract
 * members, so subclasses write only the typed conversion code.
 */
namespace Jalmevia.ExpandableContainers.Conversion
{
    public abstract class ConverterBase<TInput, TOutput> : IConverter<TInput, TOutput>
    {
        public abstract bool CanFail { get; }
        public abstract TOutput TryConvert(TInput input, out bool succeeded);
        public abstract TOutput Convert(TInput input);

        System.Type IConverter.InputType
        {
            get { return typeof (TInput); }
        }

        System.Type IConverter.OutputType
        {
            get { return typeof (TOutput); }
        }

        /// <summary>
        /// The cast throws InvalidCastException when input is not a TInput, and a null input for a
        /// value-type TInput also throws.
        /// </summary>
        object IConverter.TryConvert(object input, out bool succeeded)
        {
            return TryConvert((TInput) input, out succeeded);
        }

        object IConverter.Convert(object input)
        {
            return Convert((TInput) input);
        }
    }
}
