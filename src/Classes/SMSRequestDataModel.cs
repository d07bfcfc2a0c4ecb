/*
 * Forms the JSON body of a send request: "text", the "to" recipient list and "maxMessageParts".
 * SMSProvider fills it in, and RestRequestHelper serializes it through CustomJSONSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    class SMSRequestDataModel
    {
        #region Members

        string _messageText;
        List<string> _cellNumbers;
        int _concatType;

        #endregion

        #region Functions

        /// <summary>
        /// Creates the list on first use and skips exact duplicates, so adding "27821234567" twice
        /// sends it once. Numbers that differ only in spacing still count as different.
        /// </summary>
        public void AddCellRecipient(string cellNumber)
        {
            if (_cellNumbers == null)
                _cellNumbers = new List<string>();

            if (!_cellNumbers.Contains(cellNumber))
                _cellNumbers.Add(cellNumber);
        }

        #endregion

        #region Properties

        [JsonProperty("text")]
        public string MessageText
        {
            get { return _messageText; }
            set { _messageText = value; }
        }

        [JsonProperty("to")]
        public List<string> CellNumbers
        {
            get { return _cellNumbers; }
            set { _cellNumbers = value; }
        }

        [JsonProperty("maxMessageParts")]
        public int ConcatType
        {
            get { return _concatType; }
            set { _concatType = value; }
        }

        #endregion
    }
}
