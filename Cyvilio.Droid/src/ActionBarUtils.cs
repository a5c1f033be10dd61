/*
 * Calls the non-public setHasEmbeddedTabs method on an action bar object through Java reflection.
 * For two support-library class names it first moves up to an ancestor class, then tries to swap
 * the target for the inner object stored in a field named mActionBar. The method call follows on
 * whichever object and class that leaves. Any missing member or failed call in either step is
 * swallowed, so the method returns without error and possibly without effect.
 */
using System;
using Java.Lang;
using Java.Lang.Reflect;

namespace Cyvilio.Droid
{
    public class ActionBarUtils
    {
        public static void SetHasEmbeddedTabs(Java.Lang.Object inActionBar, bool hasEmbeddedTabs)
        {
            Class cls = inActionBar.Class;
            // GetDeclaredField only sees fields declared on that exact class, so for these two
            // wrappers the lookup starts one or two levels up.
            if ("android.support.v7.app.ActionBarImplJBMR2" == cls.Name)
            {
                cls = cls.Superclass.Superclass;
            }
            else if ("android.support.v7.app.ActionBarImplJB" == cls.Name)
            {
                cls = cls.Superclass;
            }
            try
            {
                // On success the method is later looked up on the inner object's class; on failure
                // the original object and class are kept.
                Field field = cls.GetDeclaredField("mActionBar");
                field.Accessible = true;
                inActionBar = field.Get(inActionBar);
                cls = inActionBar.Class;
            }
            catch (IllegalAccessException)
            {
            }
            catch (IllegalArgumentException)
            {
            }
            catch (NoSuchFieldException)
            {
            }
            try
            {
                // Boolean.Type is the primitive boolean, matching a setHasEmbeddedTabs(boolean)
                // signature rather than one taking a boxed Boolean.
                Method method = cls.GetDeclaredMethod("setHasEmbeddedTabs", Java.Lang.Boolean.Type);
                method.Accessible = true;
                method.Invoke(inActionBar, new Java.Lang.Boolean(hasEmbeddedTabs));
            }
            catch (NoSuchMethodException)
            {
            }
            catch (InvocationTargetException)
            {
            }
            catch (IllegalAccessException)
            {
            }
            catch (IllegalArgumentException)
            {
            }
        }
    }
}
