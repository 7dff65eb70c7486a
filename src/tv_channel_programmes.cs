/*
 * Collects the programmes of one channel and checks each added programme against the channel id.
 * Add skips null and rejects a programme that has no channel. It adopts the first programme's
 * channel when the channel has no id and throws for any later mismatch. Programmes is a read-only
 * view over the same list.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;

namespace FENRIREL.common.xmltv
{

    public class tv_channel_programmes
    {
        public ReadOnlyCollection<programme> Programmes { get { return _Programmes.AsReadOnly(); } }
        public Channel Channel { get; }

        private List<programme> _Programmes;

        public tv_channel_programmes(string ChannelId, string DisplayName)
        {
            Channel = new Channel(ChannelId, new displayname(DisplayName));
            _Programmes = new List<programme>();
        }
        public tv_channel_programmes(Channel chan)
        {
            Channel = chan;
            _Programmes = new List<programme>();
        }

        public void Add(programme prog)
        {
            if (prog == null)
                return;

            if (prog.Channel == null)
                throw new MissingMemberException(c.q.bj());

            // For example, with Id null, adding a programme for "a" sets Id to "a", and a later
            // programme for "b" throws ArgumentException.
            if (Channel.Id != null)
            {
                if (prog.Channel != Channel.Id)
                    throw new ArgumentException(string.Format(c.q.bk(), prog.Channel, Channel.Id));
            }
            else
                Channel.Id = prog.Channel;

            _Programmes.Add(prog);
        }
    }

}
