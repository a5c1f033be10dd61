/*
 * Calls setHasEmbeddedTabs on an action bar through Java reflection, first trying to unwrap it via
 * its mActionBar field. Reflection failures in either step are discarded, so the call then does
 * nothing.
 */
using System;

using Android.App;
using Java.Lang;
using Java.Lang.Reflect;
using Object = Java.Lang.Object;
using Class = Java.Lang.Class;

namespace Pelravel.Droid
{
    public class ActionBarUtils
    {
        public static void SetHasEmbeddedTabs(Object inActionBar, bool hasEmbeddedTabs)
        {
            var actionBarClass = inActionBar.Class;
            // For these two class names the lookup moves up two levels or one, since
            // GetDeclaredField sees only fields declared on that exact class.
            if (actionBarClass.Name == "android.support.v7.app.ActionBarImplJBMR2")
            {
                actionBarClass = actionBarClass.Superclass.Superclass;
            }
            else if (actionBarClass.Name == "android.support.v7.app.ActionBarImplJB")
            {
                actionBarClass = actionBarClass.Superclass;
            }

            try
            {

                // If this lookup fails, inActionBar and actionBarClass stay unchanged, so the
                // method is then sought on the original object.
                var abimpl = actionBarClass.GetDeclaredField("mActionBar");
                abimpl.Accessible = true;
                inActionBar = abimpl.Get(inActionBar);
                actionBarClass = inActionBar.Class;
            }
            catch (IllegalAccessException e) { }
            catch (IllegalArgumentException e) { }
            catch (NoSuchFieldException e) { }

            try
            {
                // Boolean.Type is the primitive boolean; inherited methods are not searched.
                var setHasEmbeddedTabs = actionBarClass.GetDeclaredMethod("setHasEmbeddedTabs", Java.Lang.Boolean.Type);
                setHasEmbeddedTabs.Accessible = true;
                setHasEmbeddedTabs.Invoke(inActionBar, new Java.Lang.Boolean(hasEmbeddedTabs));
            }
            catch (NoSuchMethodException e) { }
            catch (Java.Lang.Reflect.InvocationTargetException e) { }
            catch (IllegalAccessException e) { }
            catch (IllegalArgumentException e) { }
        }
    }
}
