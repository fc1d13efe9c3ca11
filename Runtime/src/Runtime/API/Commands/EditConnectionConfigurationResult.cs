/*
 * Adds two configuration-edit outcomes: validation failures grouped under string keys, and an
 * unexpected error message.
 */
using System.Collections.Generic;
using System.Text.Json;
using FluentValidation;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public abstract partial class EditConnectionConfigurationResult
{
    public class InvalidArguments : EditConnectionConfigurationResult
    {
        /// <summary>
        /// Each key maps to an array of messages; the caller's dictionary is stored by reference,
        /// so later changes to it show here.
        /// </summary>
        readonly IDictionary<string, string[]> m_Dictionary;

        public InvalidArguments(IDictionary<string, string[]> dictionary) =>
            m_Dictionary = dictionary;

        public IDictionary<string, string[]> Dictionary => m_Dictionary;
    }

    public class UnexpectedError : EditConnectionConfigurationResult
    {
        readonly string m_Message;

        public UnexpectedError(string message) => m_Message = message;

        public string Message => m_Message;
    }
}
