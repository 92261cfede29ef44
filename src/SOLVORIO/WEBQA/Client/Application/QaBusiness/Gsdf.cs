using System;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// The grayscale standard display function of DICOM PS3.14: the luminance (cd/m2) of a JND
    /// index and the JND index of a luminance, valid from 0.05 to about 4000 cd/m2.
    /// </summary>
    public static class Gsdf
    {
        public const double MinLuminance = 0.05;

        public static double Luminance(double jndIndex)
        {
            double x = Math.Log(jndIndex);
            double numerator = -1.3011877 + x * (8.0242636E-2 + x * (1.3646699E-1 + x * (-2.5468404E-2 + x * 1.3635334E-3)));
            double denominator = 1 + x * (-2.5840191E-2 + x * (-1.0320229E-1 + x * (2.8745620E-2 + x * (-3.1978977E-3 + x * 1.2992634E-4))));
            return Math.Pow(10, numerator / denominator);
        }

        public static double JndIndex(double luminance)
        {
            double x = Math.Log10(luminance);
            return 71.498068 + x * (94.593053 + x * (41.912053 + x * (9.8247004 + x * (0.28175407
                + x * (-1.1878455 + x * (-0.18014349 + x * (0.14710899 + x * -0.017046845)))))));
        }
    }
}
