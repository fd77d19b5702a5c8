/*
 * Exposes the app's current UI language; CLocalization reads it via Application.Current.
 */
using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.Api
{
    public interface IApp
    {
        LanguageType CurrentLanguageType { get; }
    }
}
