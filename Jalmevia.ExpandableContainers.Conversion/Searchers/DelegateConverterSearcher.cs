/*
 * Converts one delegate type into another with a compatible signature by binding the same target
 * and method to the new type. Search accepts a pair only when both are delegate types whose Invoke
 * methods have the same number of parameters. Each parameter pair, and the return pair, must be
 * identical or be reference types related by assignment in either direction. It then returns the
 * _DelegateConverter singleton for that pair, which reports CanFail and turns binding exceptions
 * into failed conversions.
 */
using Jalmevia.ExpandableContainers.Conversion.Converters;
using System;
using System.Linq;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion.Searchers
{
    public sealed class DelegateConverterSearcher : IConverterSearcher
    {
        private DelegateConverterSearcher() { }
        public static readonly DelegateConverterSearcher Instance = new DelegateConverterSearcher();

        /// <summary>
        /// This is the lowest priority among the searchers here; the others use -100 and 0.
        /// </summary>
        public decimal DefaultPriority
        {
            get { return -1000; }
        }

        public void Search(ISearchConverterArgs args)
        {
            var delegateType = typeof(Delegate).GetTypeInfo();

            var inputType = args.InputType;
            var inputTypeInfo = inputType.GetTypeInfo();

            // Both sides must derive from Delegate; otherwise args is left as it is.
            if (delegateType.IsAssignableFrom(inputTypeInfo) == false)
                return;

            var outputType = args.OutputType;
            var outputTypeInfo = outputType.GetTypeInfo();

            if (delegateType.IsAssignableFrom(outputTypeInfo) == false)
                return;

            // Delegate and MulticastDelegate declare no Invoke: the searcher declines them.
            var invokeInput = inputTypeInfo.DeclaredMethods.Where(m => m.Name == "Invoke").SingleOrDefault();
            if (invokeInput == null) return;

            var invokeOutput = outputTypeInfo.DeclaredMethods.Where(m => m.Name == "Invoke").SingleOrDefault();
            if (invokeOutput == null) return;

            {
                Type invokeInputReturnType = invokeInput.ReturnType;
                Type invokeOutputReturnType = invokeOutput.ReturnType;
                // Value-type returns must match exactly. Reference returns pass in either
                // direction, so both Func<string> to Func<object> and Func<object> to Func<string>
                // are accepted here.
                if (invokeInputReturnType != invokeOutputReturnType)
                {
                    TypeInfo returnInputTI = invokeInputReturnType.GetTypeInfo();
                    TypeInfo returnOutputTI = invokeOutputReturnType.GetTypeInfo();

                    if (returnInputTI.IsValueType || returnOutputTI.IsValueType)
                        return;

                    if (!returnInputTI.IsAssignableFrom(returnOutputTI) &&
                        !returnOutputTI.IsAssignableFrom(returnInputTI))
                        return;
                }
            }

            var invokeInputParameters = invokeInput.GetParameters();
            var invokeOutputParameters = invokeOutput.GetParameters();
            {
                int paramCount = invokeInputParameters.Length;
                // For example, Action<string> and Action<object> pass. Action<int> and
                // Action<long> fail because they are different value types, and Action<string>
                // against Action<string, string> fails on count.
                if (invokeOutputParameters.Length != paramCount)
                    return;

                for (int i = 0; i < paramCount; i++)
                {
                    var invokeInputParameter = invokeInputParameters[i];
                    var invokeOutputParameter = invokeOutputParameters[i];
                    var typeInput = invokeInputParameter.ParameterType;
                    var typeOutput = invokeOutputParameter.ParameterType;
                    if (typeInput != typeOutput)
                    {
                        TypeInfo inputTI = typeInput.GetTypeInfo();
                        TypeInfo outputTI = typeOutput.GetTypeInfo();

                        if (inputTI.IsValueType || outputTI.IsValueType)
                            return;

                        if (!inputTI.IsAssignableFrom(outputTI) &&
                            !outputTI.IsAssignableFrom(inputTI))
                            return;
                    }
                }
            }

            // Each type pair gets one converter object through the closed type's static Instance
            // field.
            Type converterType = typeof(_DelegateConverter<,>).MakeGenericType(new[] { inputType, outputType });

            FieldInfo instance = converterType.GetRuntimeField("Instance");

            args.Converter = (IConverter)instance.GetValue(null);
        }

        /// <summary>
        /// Binds the input's target and method to TResultDelegate, and returns null for null input.
        /// CreateDelegate throws when the method cannot bind to the new type, for example a method
        /// returning object for a delegate that must return string.
        /// </summary>
        public static TResultDelegate Convert<TResultDelegate>(Delegate input)
            where TResultDelegate : class
        {
            if (input == null)
                return null;

            object target = input.Target;
            MethodInfo method = input.GetMethodInfo();   // http://stackoverflow.com/questions/2495043/how-can-i-find-mymethod-when-i-call-delegate-createdelegate
                                                         // https://msdn.microsoft.com/en-us/library/system.reflection.runtimereflectionextensions.getmethodinfo(v=vs.110).aspx

            return (TResultDelegate)(object)method.CreateDelegate(typeof(TResultDelegate), target);
        }
    }

    internal sealed class _DelegateConverter<TInput, TOutput> : ConverterBase<TInput, TOutput>
        where TInput : class
        where TOutput : class
    {
        /// <summary>
        /// These checks run while the static Instance field initializes. A type argument that is
        /// not a delegate therefore appears as a TypeInitializationException the first time
        /// Instance is read.
        /// </summary>
        private _DelegateConverter()
        {
            var di = typeof(Delegate).GetTypeInfo();

            if (di.IsAssignableFrom(typeof(TInput).GetTypeInfo()) == false)
                throw new ArgumentException("TInput should be a delegate.");

            if (di.IsAssignableFrom(typeof(TOutput).GetTypeInfo()) == false)
                throw new ArgumentException("TOutput should be a delegate.");
        }

        public static readonly _DelegateConverter<TInput, TOutput> Instance = new _DelegateConverter<TInput, TOutput>();

        public override bool CanFail
        {
            get { return true; }
        }

        public override TOutput Convert(TInput input)
        {
            // The cast through object is needed because TInput is constrained only to class.
            return DelegateConverterSearcher.Convert<TOutput>((Delegate)(object)input);
        }

        /// <summary>
        /// Any exception from binding becomes succeeded false with a null result; Convert throws
        /// the same exception instead.
        /// </summary>
        public override TOutput TryConvert(TInput value, out bool succeeded)
        {
            try
            {
                var result = Convert(value);
                succeeded = true;
                return result;
            }
            catch
            {
                succeeded = false;
                return null;
            }
        }
    }
}
