/*
 * Reports the items that were left out of a deletion. CheckErrors walks originalList. Each item
 * missing from deletedList that has the named property and a parameterless ErrorMsg method adds a
 * "title - translated message" line. With no lines nothing is shown, one line gets a plain error
 * box, and several lines go to MsgBoxError under the given title.
 */
using WellaVio.Forms.Msgboxs;
using WellaVio.Regional;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace WellaVio.Forms.GLOBAL
{
    public static class DeleteErrors
    {
        public static void CheckErrors(string title, string itemPropertyNameToShow, IList originalList, IList deletedList)
        {
            var Errors = new List<string>();
            PropertyInfo pInfo = null;
            var ErrorMsgMethod = default(MethodInfo);
            var CurErrMsg = "";
            var CurItemTitle = "";
            foreach (var item in originalList)
            {
                // Contains relies on the items' equality, and items lacking either member are
                // skipped without a message.
                if (!deletedList.Contains(item) &&
                    ((pInfo = item.GetType().GetProperty(itemPropertyNameToShow)) != null) &&
                    ((ErrorMsgMethod = item.GetType().GetMethod("ErrorMsg", new Type[0])) != null)
                    )
                {
                    CurErrMsg = Translator.Translate(ErrorMsgMethod.Invoke(item, null).ToString());
                    CurItemTitle = pInfo.GetValue(item, null).ToString();
                    Errors.Add($"{CurItemTitle} - {CurErrMsg}");
                }
            }
            if (Errors.Count == 1)
            {
                // With exactly one entry, these variables still hold that item's values, and an
                // empty title drops the " - " prefix that the list entry would carry.
                if (CurItemTitle != null && CurItemTitle.Length > 0)
                    CurErrMsg = $"{CurItemTitle} - {CurErrMsg}";
                Msgboxs.MsgBox.Go(Msgboxs.MsgType.Error, CurErrMsg, Msgboxs.MsgBots.Ok);
            }
            else if (Errors.Count > 0)
            {
                MsgBoxError.Go(title, Errors);
            }
        }


    }
}
