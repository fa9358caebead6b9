// Replacement for the maker's CF framework: CF.Account, CF's sign-in, which refuses here: every call ends in its failure callback.
using System;
using UnityEngine;

namespace CF
{
    public class Account
    {
        public void GetAccount<T>(string deviceId, string name, Action<T> success, Action failure) where T : AccountJson
        {
            Refuse(failure);
        }

        public void SignUp<T>(string deviceId, string name, string password, Action<T> success, Action failure) where T : AccountJson
        {
            Refuse(failure);
        }

        public void Login<T>(string deviceId, string name, string password, Action<T> success, Action failure) where T : AccountJson
        {
            Refuse(failure);
        }

        static void Refuse(Action failure)
        {
            Debug.Log("[account] sign-in refused");
            if (failure != null) failure();
        }
    }
}
