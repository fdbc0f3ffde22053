/*
 * Holds one SMS as plain strings; SMSParser.parse fills only Id, Number and Text, and leaves Date
 * and Type null.
 */
using System;

namespace NetduinoApplication1
{
    class SMSModel
    {
        string id;
        string number;
        string date;
        string text;
        string type;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The parameters come in the order id, type, number, date, text, which is not the property
        /// order.
        /// </summary>
        public SMSModel(string id, string type, string number, string date, string text)
        {
            Id = id;
            Type = type;
            Number = number;
            Date = date;
            Text = text;
        }

        /// <summary>
        /// Leaves every field null; CheckSMS treats a null Text as meaning there is no command.
        /// </summary>
        public SMSModel() { }
    }
}
