namespace SelbeNo.Microsoft.Tools.ServiceModel
{
	using System;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Security;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.Xml.Serialization;

	/// <summary>
	/// Base of the CF clients for WCF services: sends each request through the binding's request
	/// channel, with message bodies written and read by XmlSerializer.
	/// </summary>
	public class CFClientBase<TChannel> where TChannel : class
	{
		/// <summary>
		/// What one operation sends and expects back.
		/// </summary>
		protected class CFInvokeInfo
		{
			public string Action;
			public string ReplyAction;
			public bool RequestIsWrapped;
			public bool ResponseIsWrapped;
		}

		private Binding binding;
		private EndpointAddress remoteAddress;
		private IChannelFactory<IRequestChannel> requestChannelFactory;
		private BindingParameterCollection parameters = new BindingParameterCollection();

		protected BindingParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected CFClientBase(Binding binding, EndpointAddress remoteAddress)
		{
			this.binding = binding;
			this.remoteAddress = remoteAddress;
		}

		/// <summary>
		/// Sends the request and returns the deserialized reply; a fault reply raises CFFaultException.
		/// </summary>
		protected TRESPONSE Invoke<TREQUEST, TRESPONSE>(CFInvokeInfo info, TREQUEST request)
		{
			lock (parameters)
			{
				// Built on first use, after the derived constructor has added its Parameters.
				if (requestChannelFactory == null)
				{
					requestChannelFactory = binding.BuildChannelFactory<IRequestChannel>(parameters);
					requestChannelFactory.Open();
				}
			}
			Message requestMessage = Message.CreateMessage(binding.MessageVersion, info.Action, request,
				new CFContractSerializer(typeof(TREQUEST)));
			IRequestChannel channel = requestChannelFactory.CreateChannel(remoteAddress);
			channel.Open();
			// Mono's HTTP request may post its continuations to the caller's context; a UI thread blocked
			// in Request would then wait for itself until the timeout, so the request runs without one.
			System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
			System.Threading.SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				using (Message reply = channel.Request(requestMessage))
				{
					if (reply.IsFault)
					{
						MessageFault fault = MessageFault.CreateFault(reply, int.MaxValue);
						throw new CFFaultException(fault.Reason.GetMatchingTranslation().Text);
					}
					return reply.GetBody<TRESPONSE>(new CFContractSerializer(typeof(TRESPONSE)));
				}
			}
			finally
			{
				System.Threading.SynchronizationContext.SetSynchronizationContext(context);
				channel.Close();
			}
		}

		protected static bool IsSecureMessageBinding(Binding binding)
		{
			return binding.CreateBindingElements().Find<SecurityBindingElement>() != null;
		}

		protected static void ApplyProtection(string action, ScopedMessagePartSpecification parts, bool protection)
		{
			MessagePartSpecification body = protection ? new MessagePartSpecification(true) : MessagePartSpecification.NoParts;
			if (action == "*")
				parts.AddParts(body);
			else
				parts.AddParts(body, action);
		}

		/// <summary>
		/// Writes and reads a message body with XmlSerializer.
		/// </summary>
		private class CFContractSerializer : XmlObjectSerializer
		{
			private XmlSerializer serializer;

			public CFContractSerializer(Type type)
			{
				serializer = new XmlSerializer(type);
			}

			public override bool IsStartObject(XmlDictionaryReader reader)
			{
				return serializer.CanDeserialize(reader);
			}

			public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
			{
				return serializer.Deserialize(reader);
			}

			public override void WriteObject(XmlDictionaryWriter writer, object graph)
			{
				serializer.Serialize(writer, graph);
			}

			public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
			{
				throw new NotSupportedException();
			}

			public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
			{
				throw new NotSupportedException();
			}

			public override void WriteEndObject(XmlDictionaryWriter writer)
			{
				throw new NotSupportedException();
			}
		}
	}
}
