/*
 * Keeps one conversation's messages in two lists, one for received messages and one for sent ones,
 * and creates each list lazily on its first add. Lookups and state updates search from the newest
 * entry backward and stop at the first id match, so when ids are duplicated only the latest copy
 * is found or changed. updateSent instead picks a sent message by its distance from the end of the
 * list.
 */
using System;
using System.Collections.Generic;
using NorviRen.FollowDORLATRA.Mensajeria;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace NorviRen.FollowDORLATRA.Mensajeria
{
    /// <summary>
    /// Se encarga de cargar los objetos <see>Message</see> en su estructura:
    /// <remarks>
    /// Separados los recibidos, y los enviados.
    /// </remarks>
    /// </summary>
    public class Conversation     
    {
        
        #region enviar/recibir
        /// <summary>
        /// Stays null until the first received message is added. GetReceivedMessage and
        /// UpdateReceived index it with no null check, while GetUnreadCount returns 0 when it is
        /// null.
        /// </summary>
        public List<Message> receivedMessages;
        List<Message> sentMessages;
        public Message GetReceivedMessage(string messageID)
        {
            for(int i = receivedMessages.Count-1; i >= 0; i--)
            {
                if(receivedMessages[i].id == messageID)
                    return receivedMessages[i];
            }

            // Reached when no id matches, which includes an empty list.
            throw new NullReferenceException("Mensaje con id "+messageID+" no existe.");
        }
        public void AddReceivedMessages(Message[] newContents)
        {
            for(int i = 0; i < newContents.Length; i++)
            {
                ReceiveMessage(newContents[i]);
            }
        }
        public void ReceiveMessage(Message newContent)
        {
            if(receivedMessages == null)
                receivedMessages = new List<Message>();
            
            receivedMessages.Add(newContent);
        }
               
        public void SendMessage(Message newContent)
        {
            if(sentMessages == null)
                sentMessages = new List<Message>();
            
            sentMessages.Add(newContent);
        }
        /// <summary>
        /// num counts back from the newest sent message: with 5 sent and num 1, the index is 5-1-1
        /// = 3, the second newest. The id is overwritten with givenID, which defaults to an empty
        /// string.
        /// </summary>
        public void updateSent(int num, Message.MessageState newState, string givenID= "")
        {
            sentMessages[sentMessages.Count-1-num].id = givenID;
            sentMessages[sentMessages.Count-1-num].currentState = newState;
        }
        public void UpdateSentMessages(string messageID, Message.MessageState newState)
        {
            for(int i = sentMessages.Count-1; i >= 0; i--)
            {
                if(sentMessages[i].id == messageID)
                {
                    sentMessages[i].currentState = newState;
                    return;
                }
            }
        }
        public void UpdateReceived(string messageID, Message.MessageState newState)
        {
            for(int i = receivedMessages.Count-1; i >= 0; i--)
            {
                if(receivedMessages[i].id == messageID)
                {
                    receivedMessages[i].currentState = newState;
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Counts only messages still in the Received state, so a message that UpdateReceived moves
        /// to any other state drops out of the count.
        /// </summary>
        public int GetUnreadCount()
        {
            int counter = 0;
            if(receivedMessages == null)
                return counter;
         
            foreach(var message in receivedMessages)
            {
                if(message.currentState == Message.MessageState.Received)
                    counter ++;
            }

            return counter;
        }
    }
}
