using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// 3D LUT calibration: measures the native primaries and white with the colour-space check,
    /// writes the colour matrix that maps the target primaries and white onto them, and verifies with
    /// the colour-space check again. The error standard is the colour-space manager's unless one is
    /// set here.
    /// </summary>
    public class Calibration3DLutManager : CheckManagerBase<CheckColorSpaceResult>
    {
        private static readonly double[,] Identity = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        private readonly CheckColorSpaceManager _colorSpace;

        public Calibration3DLutManager(Models.Monitor monitor, CheckColorSpaceManager colorSpace) : base(monitor, colorSpace)
        {
            _colorSpace = colorSpace;
        }

        public override CheckColorSpaceResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckColorSpaceResult, double> progress)
        {
            Require3DLut();
            MonitorApi.SetSerialPortControl(true);
            double[,] previous = MonitorApi.ReadColorMatrix();
            try
            {
                MonitorApi.WriteColorMatrix(Identity);
                var native = _colorSpace.Check(sensor, standard, token, (detail, rate) => progress(detail, rate / 2));
                var matrix = Multiply(Invert(PrimaryMatrix(native.MeasuredX, native.MeasuredY)),
                    PrimaryMatrix(CheckColorSpaceManager.TargetX, CheckColorSpaceManager.TargetY));
                // No channel may need more than full drive: moving the white point costs luminance.
                double largest = Enumerable.Range(0, 3).Max(row => Enumerable.Range(0, 3).Sum(column => matrix[row, column]));
                double scale = 1 / Math.Max(1, largest);
                token.ThrowIfCancellationRequested();
                MonitorApi.WriteColorMatrix(Multiply(matrix, new double[,] { { scale, 0, 0 }, { 0, scale, 0 }, { 0, 0, scale } }));
                return _colorSpace.Check(sensor, standard, token, (detail, rate) => progress(detail, 50 + rate / 2));
            }
            catch
            {
                // A stopped or failed calibration leaves the monitor as it was.
                MonitorApi.WriteColorMatrix(previous);
                throw;
            }
            finally
            {
                MonitorApi.SetSerialPortControl(false);
            }
        }

        /// <summary>
        /// The XYZ of each primary at full drive (columns), from the chromaticities of red, green,
        /// blue and white, scaled so that white has luminance 1.
        /// </summary>
        private static double[,] PrimaryMatrix(double[] x, double[] y)
        {
            double[] Xyz(int i) => new[] { x[i] / y[i], 1, (1 - x[i] - y[i]) / y[i] };
            var matrix = new double[3, 3];
            for (int column = 0; column < 3; column++)
            {
                double[] xyz = Xyz(column);
                for (int row = 0; row < 3; row++)
                {
                    matrix[row, column] = xyz[row];
                }
            }
            double[,] inverse = Invert(matrix);
            double[] white = Xyz(3);
            for (int column = 0; column < 3; column++)
            {
                double share = Enumerable.Range(0, 3).Sum(k => inverse[column, k] * white[k]);
                for (int row = 0; row < 3; row++)
                {
                    matrix[row, column] *= share;
                }
            }
            return matrix;
        }

        private static double[,] Invert(double[,] m)
        {
            // Adjugate over determinant; with indices taken cyclically each cofactor needs no sign.
            var inverse = new double[3, 3];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    int r1 = (row + 1) % 3, r2 = (row + 2) % 3, c1 = (column + 1) % 3, c2 = (column + 2) % 3;
                    inverse[column, row] = m[r1, c1] * m[r2, c2] - m[r1, c2] * m[r2, c1];
                }
            }
            double determinant = Enumerable.Range(0, 3).Sum(column => m[0, column] * inverse[column, 0]);
            return Multiply(inverse, new double[,] { { 1 / determinant, 0, 0 }, { 0, 1 / determinant, 0 }, { 0, 0, 1 / determinant } });
        }

        private static double[,] Multiply(double[,] a, double[,] b)
        {
            var product = new double[3, 3];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    product[row, column] = Enumerable.Range(0, 3).Sum(k => a[row, k] * b[k, column]);
                }
            }
            return product;
        }
    }
}
