/*
 * Spectral helpers built on one in-place radix-2 FFT over mutable Complex objects.
 * DataProcessing_FFT takes two signals and subtracts an offset from each point. It transforms the
 * largest power-of-two prefix of each signal, and DataCorrection keeps and scales the first half
 * of the bins. For each bin it then returns the gain in dB and the phase in degrees of the second
 * signal's response over the first. AmplitudeFrequencyGraphProcessing transforms one signal after
 * removing its mean and returns lists of frequencies and amplitudes. MovingAverage is a separate
 * centred smoother whose window narrows at both ends.
 */
using System;
using System.Collections.Generic;

namespace Servo.BaseTool.Tools
{
    public static class FFT
    {
        /// <summary>
        /// 复数类
        /// </summary>
        private class Complex
        {
            public double R;
            public double I;
        }

        /// <summary>
        /// 复数除法运算
        /// </summary>
        /// <param name="a">被除数</param>
        /// <param name="b">除数</param>
        /// <returns></returns>
        static Complex complex_division(Complex a, Complex b)
        {
            // Multiplies a by the conjugate of b and divides by |b|^2; a zero divisor gives NaN or
            // infinite parts, not an exception.
            Complex ret = new Complex()
            {
                R = (a.R * b.R + a.I * b.I) / (Math.Pow(b.R, 2) + Math.Pow(b.I, 2)),
                I = (a.I * b.R - a.R * b.I) / (Math.Pow(b.R, 2) + Math.Pow(b.I, 2))
            };

            return ret;
        }

        /// <summary>
        /// 复数乘法
        /// </summary>
        /// <param name="a">乘数</param>
        /// <param name="b">被乘数</param>
        /// <returns></returns>
        static Complex Diexing_operator(Complex a, Complex b)
        {
            // The standard complex product: (1+2i)(3+4i) gives -5+10i.
            Complex ret = new Complex()
            {
                R = a.R * b.R - a.I * b.I,
                I = a.R * b.I + a.I * b.R
            };
            return ret;
        }

        /// <summary>
        /// FFT数据处理
        /// </summary>
        /// <param name="xin">数据</param>
        /// <param name="fftN">长度</param>
        /// <returns></returns>
        static Complex[] DataAlgorithm_FFT(Complex[] xin,int fftN)
        {
            int f,m, L;
            int le,le2,ip;
            int NV2,NM1;
            int k=0;
            Complex t = new Complex();
            Complex u = new Complex();
            Complex w = new Complex();

            int n = fftN;
            NV2 = n / 2;
            NM1 = n - 1;
            // Bit-reversal permutation: k walks through the bit-reversed partner of each m, and
            // each pair is swapped once because a swap happens only when m < k. For n = 8,
            // positions 1 and 4 swap, and so do 3 and 6.
            for (m = 0; m < NM1; m++)
            {
                if (m < k)
                {
                    Complex tmp = xin[k];
                    xin[k] = xin[m];
                    xin[m] = tmp;
                }
                int i;
                // Adds one to k as a reversed binary counter: it clears the set high bits and then
                // sets the first clear one.
                for (i = NV2; i <= k; i/=2)
                {
                    k -= i;
                }
                k += i;
            }

            int n1 = fftN;
            int l = 1;
            // Counts l = log2(fftN): 8 halves to 4, 2, 1, giving l = 3. fftN must be a power of
            // two of at least 2.
            while ((n1 = n1/2)!= 1)
            {
                l++;
            }
            for (L = 1; L <= l; L++)
            {
                // le = 2^L is the span of a butterfly group at this stage and le2 is half of it;
                // stage 1 pairs neighbours, and the last stage spans the whole array.
                le = 2 << L-1;
                le2 = le / 2;
                u.R = 1.0;
                u.I = 0.0;
                // w is the twiddle step e^(-i*pi/le2). u starts at 1 and is multiplied by w once
                // per m, so butterfly m uses e^(-i*pi*m/le2).
                w.R = Math.Cos(Math.PI / le2);
                w.I = -Math.Sin(Math.PI / le2);

                for (m = 0; m <= le2-1; m++)
                {
                    for (f = m; f <= fftN-1; f += le)
                    {
                        ip = f + le2;
                        // The butterfly takes the lower element times u, subtracts it from the
                        // upper element and adds it to the upper element, writing into the
                        // existing Complex objects.
                        t = Diexing_operator(xin[ip], u);
                        xin[ip].R = xin[f].R - t.R;
                        xin[ip].I = xin[f].I - t.I;
                        xin[f].R = xin[f].R + t.R;
                        xin[f].I = xin[f].I + t.I;
                    }
                    u = Diexing_operator(u, w);
                }
            }

            // Returns the same array with its first fftN elements holding the transform in natural
            // order; any later elements are left as they were.
            return xin;
        }
      
        /// <summary>
        /// 求平均数(误差)
        /// </summary>
        /// <param name="sz"></param>
        /// <returns></returns>
        static double[] YW_to_Mean(IList<double> sz)
        {
            // Each element becomes its own value divided by the count: for {2, 4}, n = 2 gives {1,
            // 2}.
            int n = sz.Count;
            double[] vs = new double[n];
            for (int i = 0; i < n; i++)
            {
                vs[i] = sz[i] / n;
            }

            return vs;
        }

        /// <summary>
        /// 创建一个复数数组
        /// </summary>
        /// <param name="sz"></param>
        /// <returns></returns>
        static Complex[] YW_to_ComplexYW(IList<double> sz)
        {
            // Each real value is wrapped in its own new Complex with a zero imaginary part.
            int n = sz.Count;
            Complex[] ret = new Complex[n];
            for (int i = 0; i < n; i++)
            {
                Complex temp = new Complex()
                {
                    R = sz[i],
                    I = 0
                };
                ret[i] = temp;
            }

            return ret;
        }

        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="data1">数据1--kp</param>
        /// <param name="data2">数据2--fblq</param>
        /// <returns></returns>
        public static List<List<double>> DataProcessing_FFT(double[] data1, double[] data2)
        {
            int lN = data1.Length;
            int N = lN;
            double kt = Math.Log(N, 2);
            double mt = Math.Floor(kt);
            // n is the largest power of two not above the length: 1000 points give log2 ≈ 9.97,
            // floor 9, n = 512.
            int n = (int)Math.Pow(2, mt);

            double[] sz1 = new double[lN];
            double[] sz2 = new double[lN];

            int m;
            // data2 must be at least as long as data1, because both are read up to data1's length.
            for (m = 0; m < lN; m++)
            {
                sz1[m] = data1[m];
                sz2[m] = data2[m];
            }

            double[] mean1 = YW_to_Mean(sz1);
            double[] mean2 = YW_to_Mean(sz2);

            int p;
            for (p = 0; p < lN; p++)
            {
                // Each point loses its own mean1 entry: with lN = 4, a value of 8 becomes 8 - 2 =
                // 6.
                sz1[p] = sz1[p] - mean1[p];
                sz2[p] = sz2[p] - mean2[p];
            }

            Complex[] SZ1 = YW_to_ComplexYW(sz1);
            Complex[] SZ2 = YW_to_ComplexYW(sz2);

            // Only the first n points are transformed; both arrays still hold all lN elements
            // until they are resized.
            SZ1 = DataAlgorithm_FFT(SZ1, n);
            SZ2 = DataAlgorithm_FFT(SZ2, n);
            // Only the n transformed points are kept, so the bins match the frequency list.
            Array.Resize(ref SZ1, n);
            Array.Resize(ref SZ2, n);

            // After this both arrays hold n/2 bins.
            DataCorrection(ref SZ1);
            DataCorrection(ref SZ2);

            var ret = new List<List<double>>();
            var rateList = new List<double>();
            var angleList = new List<double>();
           
            // Each bin divides the response of data2 by the response of data1.
            for (int i = 0; i < SZ1.Length; i++)
            {    
              Complex result= complex_division(SZ2[i], SZ1[i]);
              // Gain in dB is 10·log10 of the squared magnitude: a ratio of 2+0i gives 10·log10(4)
              // ≈ 6.02 dB.
              rateList.Add(10 * Math.Log10(Math.Pow(result.R, 2) + Math.Pow(result.I, 2)));
              // Atan, not Atan2, keeps the phase between -90 and 90 degrees: a ratio of -1+1i
              // gives -45.
              angleList.Add(Math.Atan(result.I / result.R) / Math.PI * 180);
              
            }
            // Returns two lists of n/2 entries, gain first and then phase, where index k is bin k.
            ret.Add(rateList);
            ret.Add(angleList);

            return  ret;
     }

        /// <summary>
        /// Amplitude spectrum of one signal sampled at freq: frequencies (bins 1 to n/2-1 of the
        /// largest power-of-two length) and the amplitude of each.
        /// </summary>
        public static List<List<double>> AmplitudeFrequencyGraphProcessing(double[] data, double freq)
        {
            int n = (int)Math.Pow(2, Math.Floor(Math.Log(data.Length, 2)));
            double mean = 0;
            // Only the first n points are used, and their true mean is removed: 3000 samples at
            // 10000 Hz give n = 2048 and bins about 4.88 Hz apart.
            for (int i = 0; i < n; i++) mean += data[i] / n;
            var xin = new Complex[n];
            for (int i = 0; i < n; i++) xin[i] = new Complex { R = data[i] - mean, I = 0 };
            xin = DataAlgorithm_FFT(xin, n);
            var freqs = new List<double>();
            var amps = new List<double>();
            for (int k = 1; k < n / 2; k++)
            {
                freqs.Add(k * freq / n);
                // Scaling the magnitude by 2/n gives the single-sided amplitude, so a sine of
                // amplitude A that falls exactly on a bin reads A. Bin 0 and the bin at n/2 are
                // left out.
                amps.Add(Math.Sqrt(xin[k].R * xin[k].R + xin[k].I * xin[k].I) * 2 / n);
            }
            // Frequencies first, then amplitudes, both n/2 - 1 long.
            return new List<List<double>> { freqs, amps };
        }

        /// <summary>
        /// 动态平均数
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <param name="span">窗口长度</param>
        /// <returns></returns>
        public static IEnumerable<double> MovingAverage(double[] data, int span)
        {
            int n;

            // An even span is reduced by one so the window stays centred: span 4 becomes 3, with n
            // = 1 point on each side.
            if (span % 2 == 1)
            {
                n = (span - 1) / 2;
            }
            else
            {
                span -= 1;
                n = (span - 1) / 2;
            }

            double[] ret = new double[data.Length];
            
            // The data must be longer than the adjusted span, otherwise an ArgumentException is
            // thrown.
            if (data.Length > span)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Near the start the window shrinks to 2i+1 points to stay centred: i = 0
                    // averages data[0] alone, and i = 1 averages data[0..2].
                    if (i < n)
                    {
                        ret[i] = 0;
                        for (int j = -i; j < i + 1; j++)
                        {
                            if (double.IsNaN(data[i + j]))
                            {
                                // NaN values met here are overwritten with 0 in the caller's own
                                // array, so the input changes.
                                data[i + j] = 0;
                            }

                            ret[i] += data[i + j];
                        }
                        ret[i] /= 2 * i + 1;
                    }
                    else if (i >= n && (data.Length - i) > n)
                    {
                        ret[i] = 0;
                        for (int j = -n; j < n + 1; j++)
                        {
                            ret[i] += data[i + j];
                        }
                        // A full window has span = 2n+1 points.
                        ret[i] /= span;
                    }
                    else
                    {
                        ret[i] = 0;
                        // At the end, m counts the points after i, so the last point averages only
                        // itself.
                        int m = data.Length - i - 1;
                        for (int j = -m; j < m + 1; j++)
                        {
                            ret[i] += data[i + j];
                        }
                        ret[i] /= 2 * m + 1;
                    }
                }
            }
            else
            {
                throw new ArgumentException("span is bigger than data's count");
            }

            // All values are computed before returning; the array is only typed as IEnumerable.
            return ret;
        }

        /// <summary>
        /// 数据修正（处理成符合原来数据的大小）
        /// </summary>
        /// <param name="data">输入数据</param>
        private static void DataCorrection(ref Complex[] data)
        {
            double[] Dta_R = new double[data.Length];
            double[] Dta_I = new double[data.Length];

            int i;
            for (i = 0; i < data.Length; i++)
            {
                Dta_R[i] = data[i].R;
                Dta_I[i] = data[i].I;
            }

            int NX = Dta_R.Length;
            double[] temporary_Real = new double[NX];
            double[] temporary_Imag = new double[NX];
            for (i = 0; i < NX; i++)
            {
                temporary_Real[i] = Dta_R[i];
                temporary_Imag[i] = Dta_I[i];
            }

            // Keeps the first half of the bins and divides each by n/2: for n = 512, bins 0-255
            // are kept and scaled by 1/256, so a sine's bin magnitude equals its amplitude.
            int counter = NX / 2;
            double[] temporaryX = new double[counter];
            double[] temporaryY = new double[counter];
            
            int j;
            for (j = 0; j < counter; j++)
            {
                temporaryX[j] = temporary_Real[j] / counter;
                temporaryY[j] = temporary_Imag[j] / counter;
            }
            Dta_R = temporaryX;
            Dta_I = temporaryY;

            Complex[] n = new Complex[Dta_R.Length];
            for (int k = 0; k < Dta_R.Length; k++)
            {
                Complex t = new Complex()
                {
                    R = Dta_R[k],
                    I = Dta_I[k]
                };
                n[k] = t;
            }
            // Replaces the caller's array through ref with new Complex objects, leaving the
            // elements it was given unchanged.
            data = n;
        }

    }
}
