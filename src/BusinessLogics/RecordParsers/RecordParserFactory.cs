/*
 * Picks a parser by record type, as an extension method on IRecord.
 */
using Pritatro.RmConfigModeReadinessHelper.Diagnostics;

namespace Pritatro.RmConfigModeReadinessHelper.BusinessLogics.RecordParsers
{
    internal static class RecordParserFactory
    {
        public static IRecordParser CreateParser(this IRecord record)
        {
            // A null record is reported and null is returned instead of throwing.
            if (record == null)
            {
                ExceptionReceiver.Receive(new GenericException(GenericErrorCodes.ArgumentIsNull, "CreateParser(record)"));
                return null;
            }

            switch (record.Type)
            {
                case RecordTypes.Radio:
                    return new RadioParser(record);

                // Any type other than Radio gets a TemplateParser, which throws if the record has
                // no template.
                default:
                    return new TemplateParser(record);
            }
        }
    }
}
