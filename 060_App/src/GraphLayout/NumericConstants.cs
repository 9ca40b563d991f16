/*
 * Short constants grouped into parallel series, Step, AltStep, ThirdStep and FourthStep, plus int
 * Index0 to Index3, each series starting at 0.
 */
namespace GraphLayout
{
    internal static class NumericConstants
    {
        public const short Step0 = 0;
        public const short Step1 = 1;
        public const short Step2 = 2;
        public const short Step3 = 3;
        public const short Step4 = 4;
        /// <summary>
        /// AltStep repeats the Step values, so one switch cannot use both Step1 and AltStep1 as
        /// case labels, because both equal 1.
        /// </summary>
        public const short AltStep0 = 0;
        public const short AltStep1 = 1;
        public const short AltStep2 = 2;
        public const short AltStep3 = 3;
        public const short AltStep4 = 4;
        public const short ThirdStep0 = 0;
        public const short ThirdStep1 = 1;
        public const short ThirdStep2 = 2;
        public const short FourthStep0 = 0;
        public const short FourthStep1 = 1;
        public const int Index0 = 0;
        public const int Index1 = 1;
        public const int Index2 = 2;
        public const int Index3 = 3;
    }
}
