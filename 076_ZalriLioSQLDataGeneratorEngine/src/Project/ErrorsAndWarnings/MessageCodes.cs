/*
 * Fixed numeric codes for project messages. Codes 0 to 6 are errors, 7 to 11 warnings and 12 to 14
 * information, while 15 to 19 mix kinds. Each value is set explicitly, so moving a member does not
 * change its code.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings
{
    public enum MessageCodes
    {
        ErrorExceptionDuringGeneration=0,
        ErrorTimstampsInFK = 1,
        ErrorNullMappedTable=2,
        ErrorUnsupportedFieldType = 3,
        ErrorUnsupportedTableType = 4,
        ErrorGeneratorError = 5,
        ErrorUIError=6,
        WarningDeleteMightFail = 7,
        WarningCyclicDependency = 8,
        WarningRowCountToHighForUniqueField = 9,
        WarningGeneratorWarning = 10,
        WarningUIWarning = 11,
        InformationGeneratorInformation = 12,
        InformationUIInformation = 13,
        InformationNotEnoughRows = 14,
        NotFieldsUniqueWithinUniqueConstraint=15,
        NoMappedTableReferenced=16,
        ErrorFKMinRepeatsGreaterThanMaxRepeats=17,
        ErrorColumnStoreIndex = 18,
        WarningFKNotAutoassigned=19

    }
}
