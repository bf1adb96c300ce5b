/* Stand-in for corefunctions.dll, the native maths library that CortexUtility's CoreFunctions
 * class binds (Cdecl). It exports only the nine option functions the project calls (from
 * DataReceiver's BroadcastUtility.update_option_calculations) and computes them with the
 * Black-Scholes model for a European option without dividends, in the argument order
 * CoreFunctions.cs gives: stock (spot), exercise (strike), time (years), interest (yearly rate,
 * a fraction) and sigma (yearly volatility, a fraction). Prices may be in any one unit (the
 * program passes paise). Theta is per year; vega and rho per unit of sigma and of interest.
 * Built by 002_CortexUtility/CortexUtility.csproj into libcorefunctions.so beside
 * CortexUtility.dll; CortexUtility.dll.config maps both spellings of the library name to it. */
#include <math.h>

static double norm_cdf(double x) { return 0.5 * erfc(-x / sqrt(2.0)); }
static double norm_pdf(double x) { return exp(-0.5 * x * x) / sqrt(2.0 * M_PI); }

static double d1(double s, double k, double t, double r, double v)
{
    return (log(s / k) + (r + 0.5 * v * v) * t) / (v * sqrt(t));
}

static double d2(double s, double k, double t, double r, double v)
{
    return d1(s, k, t, r, v) - v * sqrt(t);
}

static double call_price(double s, double k, double t, double r, double v)
{
    return s * norm_cdf(d1(s, k, t, r, v)) - k * exp(-r * t) * norm_cdf(d2(s, k, t, r, v));
}

static double put_price(double s, double k, double t, double r, double v)
{
    return k * exp(-r * t) * norm_cdf(-d2(s, k, t, r, v)) - s * norm_cdf(-d1(s, k, t, r, v));
}

double CDELTA(double s, double k, double t, double r, double v) { return norm_cdf(d1(s, k, t, r, v)); }
double PDELTA(double s, double k, double t, double r, double v) { return norm_cdf(d1(s, k, t, r, v)) - 1.0; }

double GAMMA(double s, double k, double t, double r, double v)
{
    return norm_pdf(d1(s, k, t, r, v)) / (s * v * sqrt(t));
}

double VEGA(double s, double k, double t, double r, double v)
{
    return s * norm_pdf(d1(s, k, t, r, v)) * sqrt(t);
}

double CTHETA(double s, double k, double t, double r, double v)
{
    return -s * norm_pdf(d1(s, k, t, r, v)) * v / (2.0 * sqrt(t))
           - r * k * exp(-r * t) * norm_cdf(d2(s, k, t, r, v));
}

double PTHETA(double s, double k, double t, double r, double v)
{
    return -s * norm_pdf(d1(s, k, t, r, v)) * v / (2.0 * sqrt(t))
           + r * k * exp(-r * t) * norm_cdf(-d2(s, k, t, r, v));
}

double CRHO(double s, double k, double t, double r, double v) { return k * t * exp(-r * t) * norm_cdf(d2(s, k, t, r, v)); }
double PRHO(double s, double k, double t, double r, double v) { return -k * t * exp(-r * t) * norm_cdf(-d2(s, k, t, r, v)); }

/* The volatility at which the model price equals bsVal ('C' call, otherwise put), found by
 * bisection, as the price rises with volatility. 0 when no volatility up to 500 % gives it
 * (a price below the option's lower bound or above its upper one, or bad inputs). */
double implied_volatility(double bsVal, double s, double k, double t, double r, char option)
{
    double lo = 1e-6, hi = 5.0, mid = 0.0;
    int i;
    double (*price)(double, double, double, double, double) = option == 'C' ? call_price : put_price;
    if (!(bsVal > 0.0 && s > 0.0 && k > 0.0 && t > 0.0))
        return 0.0;
    if (bsVal < price(s, k, t, r, lo) || bsVal > price(s, k, t, r, hi))
        return 0.0;
    for (i = 0; i < 200 && hi - lo > 1e-12; i++)
    {
        mid = 0.5 * (lo + hi);
        if (price(s, k, t, r, mid) < bsVal)
            lo = mid;
        else
            hi = mid;
    }
    return 0.5 * (lo + hi);
}
