using Analytics;
using Analytics.Symbolics;
using Analytics.Symbolics.Values;
using Analytics.Formulae;

namespace ILAnalytics
{
}// namespace
