/*
 * Collects singleton converters and searchers from assemblies into process-wide sets and copies
 * them into conversion containers. The static constructor scans this assembly once, and
 * RegisterAllFromAssembly can add more later. Every factory instance shares those sets but keeps
 * its own exclusion sets, which the AvoidRegistering overloads fill. RegisterDefaults, or
 * CreateThreadSafeContainer through it, copies each collected item that is not excluded into a
 * container. The copy happens at call time, so later exclusions or later assembly scans do not
 * reach a container that was already filled.
 */
using Jalmevia.ExpandableContainers.Conversion.Converters;
using Jalmevia.ExpandableContainers.Conversion.Searchers;
using Jalmevia.Collections.ThreadSafe;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Jalmevia.ExpandableContainers.Conversion
{
    public sealed class ConversionContainerFactory
    {
        /// <summary>
        /// Exclusions for this factory only. The AvoidRegistering overloads add an item only after
        /// finding it in the matching static set, so each entry names an item this factory would
        /// otherwise register.
        /// </summary>
        private readonly HashSet<IConverter> _avoidConverters = new HashSet<IConverter>();
        private readonly HashSet<IConverterSearcher> _avoidSearchers = new HashSet<IConverterSearcher>();
        private readonly HashSet<ICompositeConverterSearcher> _avoidCompositeSearchers = new HashSet<ICompositeConverterSearcher>();

        /// <summary>
        /// Runs once, before the type is first used. Static field initializers run before this
        /// body, so the three shared sets already exist when the scan fills them.
        /// </summary>
        static ConversionContainerFactory()
        {
            var thisAssembly = typeof(ConversionContainerFactory).GetTypeInfo().Assembly;
            RegisterAllFromAssembly(thisAssembly);
        }

        /// <summary>
        /// These sets are shared by all factory instances, so an assembly scanned through any
        /// factory affects every later RegisterDefaults call.
        /// </summary>
        private static readonly ThreadSafeHashSet<IConverter> _allConverters = new ThreadSafeHashSet<IConverter>();
        private static readonly ThreadSafeHashSet<IConverterSearcher> _allSearchers = new ThreadSafeHashSet<IConverterSearcher>();
        private static readonly ThreadSafeHashSet<ICompositeConverterSearcher> _allCompositeSearchers = new ThreadSafeHashSet<ICompositeConverterSearcher>();
        /// <summary>
        /// Adds the value of each exported type's public static Instance field to one shared set.
        /// The checks run in a fixed order: converter, then searcher, then composite searcher. An
        /// object that is both a converter and a searcher is therefore stored only as a converter.
        /// Types with no such field, with a null value, or matching none of the three interfaces
        /// are skipped.
        /// </summary>
        public static void RegisterAllFromAssembly(Assembly assembly)
        {
            foreach (var type in assembly.ExportedTypes)
            {
                TypeInfo ti = type.GetTypeInfo();
                // An open generic type has no single Instance value to read, so it is passed over.
                if (ti.ContainsGenericParameters)
                    continue;

                var fi = type.GetRuntimeField("Instance");
                if (fi == null || !fi.IsStatic || !fi.IsPublic)
                    continue;

                // Reading the field runs the type's static initialization, which creates the
                // singleton.
                var instance = fi.GetValue(null);
                if (instance == null)
                    continue;

                {
                    var converter = instance as IConverter;
                    if (converter != null)
                    {
                        _allConverters.Add(converter);
                        continue;
                    }
                }

                {
                    var searcher = instance as IConverterSearcher;
                    if (searcher != null)
                    {
                        _allSearchers.Add(searcher);
                        continue;
                    }
                }

                {
                    var cSearcher = instance as ICompositeConverterSearcher;
                    if (cSearcher != null)
                    {
                        _allCompositeSearchers.Add(cSearcher);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one collected converter out of later RegisterDefaults calls on this factory.
        /// Throws if the converter is null or was never collected.
        /// </summary>
        public void AvoidRegistering(IConverter converter)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");

            if (_allConverters.Contains(converter)==false)
                throw new ArgumentException("The given converter is not one that may be automatically registered.");

            _avoidConverters.Add(converter);
        }

        public void AvoidRegistering(IConverterSearcher searcher)
        {
            if (searcher == null)
                throw new ArgumentNullException("searcher");

            if (_allSearchers.Contains(searcher) == false)
                throw new ArgumentException("The given searcher is not one that may be automatically registered.");

            _avoidSearchers.Add(searcher);
        }

        public void AvoidRegistering(ICompositeConverterSearcher searcher)
        {
            if (searcher == null)
                throw new ArgumentNullException("searcher");

            if (_allCompositeSearchers.Contains(searcher) == false)
                throw new ArgumentException("The given searcher is not one that may be automatically registered.");

            _avoidCompositeSearchers.Add(searcher);
        }

        /// <summary>
        /// Returns a new container that already holds every collected item this factory does not
        /// exclude.
        /// </summary>
        public ThreadSafeConversionContainer CreateThreadSafeContainer()
        {
            var result = new ThreadSafeConversionContainer();
            RegisterDefaults(result);

            return result;
        }

        /// <summary>
        /// Registers in three passes: converters, then searchers, then composite searchers. Within
        /// a pass, items come in the order the shared set enumerates them, and excluded items are
        /// skipped by a lookup in this factory's own sets.
        /// </summary>
        public void RegisterDefaults(IConversionContainer container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            foreach (var converter in _allConverters)
            {
                if (_avoidConverters.Contains(converter))
                    continue;

                container.Register(converter);
            }

            foreach (var searcher in _allSearchers)
            {
                if (_avoidSearchers.Contains(searcher))
                    continue;

                container.RegisterSearcher(searcher);
            }

            foreach (var searcher in _allCompositeSearchers)
            {
                if (_avoidCompositeSearchers.Contains(searcher))
                    continue;

                container.RegisterSearcher(searcher);
            }
        }
    }
}
