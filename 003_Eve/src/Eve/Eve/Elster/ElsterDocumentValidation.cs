/*
 * Base class for the document validators. The XmlDocument overload converts its input to an
 * XDocument and dispatches to the subclass's Validate, and each subclass hands its Eric result to
 * EvaluateResult, which turns rule findings into exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Quanedex.Elster.Eric;
using Eve.Exception;

namespace Eve.Elster
{
    public abstract class ElsterDocumentValidation
    {
        private static readonly XNamespace Xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

        public abstract void Validate(XDocument document);

        public void Validate(XmlDocument document)
        {
            Validate(XDocument.Load(new XmlNodeReader(document)));
        }

        /// <summary>
        /// Returns quietly unless at least one rule error is present. Otherwise every error and
        /// every hint becomes an ElsterValidationException, while null and success items are
        /// skipped. A single collected exception is thrown directly, and two or more are wrapped in
        /// an AggregateException. For example, one error plus one hint throws an AggregateException
        /// of two, while hints alone throw nothing.
        /// </summary>
        protected internal static void EvaluateResult(EricBearbeiteVorgang result)
        {
            if (!result.Items.Any(x => x is FehlerRegelpruefungTyp)) return;

            var validationErrorOccurred = false;
            var validationExceptions = new List<ElsterValidationException>();

            foreach (var item in result.Items)
            {
                if (item == null || item is ErfolgTyp) continue;
                switch (item)
                {
                    case FehlerRegelpruefungTyp info:
                        validationExceptions.Add(new ElsterValidationException(info));
                        validationErrorOccurred = true;
                        break;
                    case HinweisTyp info:
                        validationExceptions.Add(new ElsterValidationException(info));
                        break;
                }
            }

            if (!validationErrorOccurred) return;

            if (validationExceptions.Count != 1)
                throw new AggregateException(validationExceptions);

            throw validationExceptions[0];
        }
    }
}
