/*
 * Keeps one process-wide Ninject kernel; call Setup before Get, because the recommendation service
 * interface only resolves once Setup binds it.
 */
using System.Security.Cryptography;
using Ninject;
using Tone.Recipe.Services.Interfaces;
using Tone.Recipe.Services.Touch04;

namespace Tone.Recipe;

public static class IoC
{
    private static IKernel mKernel { get; set; } = new StandardKernel();

    public static void Setup()
    {
        // ToConstant binds one prebuilt instance, so every Get returns that same object.
        mKernel.Bind<IBrewBasketRecommendationService>().ToConstant(new BrewBasketRecommendationService());
    }

    public static T Get<T>()
    {
        return mKernel.Get<T>();
    }
} 
